// Stand-in for Plugin.InAppBilling (the store's billing service, not to be had here): what the
// store hands back, with the members the app reads.
namespace Plugin.InAppBilling;

/// <summary>
/// The library's product also carries a name, a description and other details, while this stub
/// keeps only the product id and the localized price.
/// </summary>
public class InAppBillingProduct
{
    public string ProductId { get; set; } = string.Empty;
    public string LocalizedPrice { get; set; } = string.Empty;
}

public class InAppBillingPurchase
{
    public string Id { get; set; } = string.Empty;
    public string? TransactionIdentifier { get; set; }
    public string? OriginalTransactionIdentifier { get; set; }
    public DateTime TransactionDateUtc { get; set; }
    public string ProductId { get; set; } = string.Empty;
    public bool AutoRenewing { get; set; }
    public string PurchaseToken { get; set; } = string.Empty;
    public PurchaseState State { get; set; }
    public ConsumptionState ConsumptionState { get; set; }
    public bool? IsAcknowledged { get; set; }
    public string ObfuscatedAccountId { get; set; } = string.Empty;
    public string ObfuscatedProfileId { get; set; } = string.Empty;
    public string ApplicationUsername { get; set; } = string.Empty;
    public string Payload { get; set; } = string.Empty;
    public string OriginalJson { get; set; } = string.Empty;
}

public class InAppBillingPurchaseException : Exception
{
    public InAppBillingPurchaseException(PurchaseError error, string? message = null)
        : base(message ?? $"Purchase failed: {error}")
    {
        PurchaseError = error;
    }

    public PurchaseError PurchaseError { get; }
}
