// Stand-in for Plugin.InAppBilling (the store's billing service, not to be had here). It answers as
// a store where this user has bought nothing: connecting works, the products have prices, there are
// no purchases, and a purchase fails as when the user cancels the store's dialog.
// Only a test's own call changes that (AddPurchase, Available, PurchaseFailsWith); nothing in the
// app or the host calls them.
namespace Plugin.InAppBilling;

public static class CrossInAppBilling
{
    public static InAppBilling Current { get; } = new();
}

public class InAppBilling
{
    // The store's product catalogue: id and price.
    static readonly Dictionary<string, string> prices = new()
    {
        ["monthly_subs"] = "$0.99",
        ["annual_subs"] = "$7.99",
    };

    readonly List<InAppBillingPurchase> purchases = new();

    /// <summary>Test only: false makes the store unreachable (ConnectAsync answers false).</summary>
    public bool Available { get; set; } = true;

    /// <summary>Test only: how PurchaseAsync fails for a product not owned yet.</summary>
    public PurchaseError PurchaseFailsWith { get; set; } = PurchaseError.UserCancelled;

    /// <summary>Test only: puts a purchase in the store's list for this user.</summary>
    public void AddPurchase(InAppBillingPurchase purchase)
    {
        lock (purchases) purchases.Add(purchase);
    }

    /// <summary>Test only: empties the store's list for this user.</summary>
    public void ClearPurchases()
    {
        lock (purchases) purchases.Clear();
    }

    public Task<bool> ConnectAsync() => Task.FromResult(Available);

    public Task DisconnectAsync() => Task.CompletedTask;

    public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
    {
        var products = productIds.Where(prices.ContainsKey)
            .Select(id => new InAppBillingProduct { ProductId = id, LocalizedPrice = prices[id] })
            .ToList();
        return Task.FromResult<IEnumerable<InAppBillingProduct>>(products);
    }

    public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
    {
        lock (purchases)
            return Task.FromResult<IEnumerable<InAppBillingPurchase>>(purchases.ToList());
    }

    public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
    {
        bool owned;
        lock (purchases)
            owned = purchases.Any(p => p.ProductId == productId && p.State == PurchaseState.Purchased);
        return Task.FromException<InAppBillingPurchase>(
            new InAppBillingPurchaseException(owned ? PurchaseError.AlreadyOwned : PurchaseFailsWith));
    }

    /// <summary>Acknowledges the purchases with these tokens; a token the store does not hold fails.</summary>
    public Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier)
    {
        lock (purchases)
        {
            var results = transactionIdentifier.Select(token =>
            {
                var purchase = purchases.FirstOrDefault(p => p.PurchaseToken == token);
                if (purchase != null)
                    purchase.IsAcknowledged = true;
                return (token, purchase != null);
            }).ToList();
            return Task.FromResult<IEnumerable<(string, bool)>>(results);
        }
    }
}
