// Stand-in for Plugin.InAppBilling (the store's billing service, not to be had here): its enums,
// with the members the app and its tests name.
namespace Plugin.InAppBilling;

public enum ItemType
{
    Subscription
}

public enum PurchaseState
{
    Purchased,
    PaymentPending
}

public enum ConsumptionState
{
    NoYetConsumed
}

public enum PurchaseError
{
    AlreadyOwned,
    AppStoreUnavailable,
    BillingUnavailable,
    PaymentInvalid,
    UserCancelled,
    PaymentNotAllowed
}
