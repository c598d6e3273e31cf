/*
 * Contract for listing subscription products and for checking, buying and restoring purchases with
 * the in-app billing plugin types.
 */
using Plugin.InAppBilling;

namespace FourPartHarmony.Services;

public interface IInAppBillingService
{
    Task<IEnumerable<InAppBillingProduct>> GetSubscriptionsAsync();
    Task CheckPurchasesAsync(bool silent);
    Task PurchaseSubscriptionAsync(string productIdSub);
    Task RestorePurchaseAsync(bool silent);
}
