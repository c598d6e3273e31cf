/*
 * Runs subscription billing through the Plugin.InAppBilling store API and writes each outcome into
 * the settings.Subscription flags. Every public method connects to the store, does its work, and
 * disconnects in a finally block. CheckPurchasesAsync, PurchaseSubscriptionAsync and
 * RestorePurchaseAsync share the _isBusy flag, so a call made while another of them is running
 * returns at once without doing anything. When a purchase is found or made, it is finalized
 * (acknowledged on Android) and an expiry date is projected from its transaction date. The backend
 * is then asked to verify or record it, and that reply decides HasVerifiedPurchase. Errors are
 * logged through the analytics service and often shown to the user as alerts.
 */
using Common.Backend.Dto;
using Common.Backend.Enum;
using Custom.Diagnostics;
using CommunityToolkit.Mvvm.Collections;
using Plugin.InAppBilling;
using FphBase.Interfaces;
using FphBase.Utilities;

namespace FourPartHarmony.Services;

/// <summary>
/// firebase receives logged exceptions. backend answers health checks and verifies or records
/// purchases. settings.Subscription holds the HasPurchased, HasVerifiedPurchase, ExpirationDate and
/// ErrorDuringPurchase flags that the methods below write to.
/// </summary>
public class InAppBillingService(IFirebaseAnalyticsService firebase, IBackendService backend, ISettings settings)
    : IInAppBillingService
{
    /// <summary>
    /// AddSubTime and GetPeriodForProductId compare against these exact strings, so any other
    /// product id gets no billing period.
    /// </summary>
    public const string ANNUAL_SUBS_ID = "annual_subs";
    public const string MONTHLY_SUBS_ID = "monthly_subs";

    /// <summary>
    /// Returns store product info for both subscription ids, or null when the store connection
    /// fails or an exception occurs. A failed connection shows nothing; only an
    /// InAppBillingPurchaseException also alerts the user.
    /// </summary>
    public async Task<IEnumerable<InAppBillingProduct>?> GetSubscriptionsAsync()
    {
        var billing = CrossInAppBilling.Current;
        
        try
        {
            var productIds = new[]
            {
                MONTHLY_SUBS_ID,
                ANNUAL_SUBS_ID
            };

            // Connect to billing
            var connected = await billing.ConnectAsync();
            if (!connected)
            {
                return null;
            }

            return await billing.GetProductInfoAsync(ItemType.Subscription, productIds);
        }
        catch (InAppBillingPurchaseException puchaseEx)
        {
            firebase.LogException(nameof(GetSubscriptionsAsync), puchaseEx);
            await HandleInAppBillingPurchaseException(puchaseEx);
        }
        catch (Exception ex)
        {
            firebase.LogException(nameof(GetSubscriptionsAsync), ex);
        }
        finally
        {
            // Disconnect, it is okay if we never connected, this will never throw an exception
            await billing.DisconnectAsync();
        }
        
        return null;
    }

    /// <summary>
    /// Re-reads the store's subscription purchases and rebuilds the local subscription flags from
    /// the newest one; silent only decides whether verification failures raise an alert. It
    /// connects without TryConnect, so when the store connection fails the settings stay untouched
    /// and no alert is shown.
    /// </summary>
    public async Task CheckPurchasesAsync(bool silent)
    {
        // Check if there is already a ongoing purchase
        if (_isBusy)
        {
            return;
        }
        // Set Busy
        _isBusy = true;

        var billing = CrossInAppBilling.Current;

        try
        {
            // Connect to billing
            var connected = await billing.ConnectAsync();
            if (!connected)
            {
                _isBusy =false;
                return;
            }

            var grantEntitlements = false;
            
            // Check for previous purchases
            var purchases = await billing.GetPurchasesAsync(ItemType.Subscription);
            if (purchases?.Any() ?? false)
            {
                // Only the purchase with the latest TransactionDateUtc counts. For example, owning
                // both a monthly and an annual subscription resolves to whichever was bought last.
                var recentSub = purchases
                    .OrderByDescending(i => i.TransactionDateUtc)
                    .FirstOrDefault();
                
                if (recentSub != null)
                {
                    // finalize
                    // Consume or Acknowledge it
                    await TryFinalizeAsync(recentSub);

                    await DisplayAlert.Debug(nameof(CheckPurchasesAsync), $"{recentSub.State}");
                    // Finalization above runs whatever the state is, and its result is ignored
                    // here. Any state other than Purchased, for example pending, falls through to
                    // the reset below and clears HasPurchased.
                    if (recentSub.State == PurchaseState.Purchased)
                    {
                        grantEntitlements = true;
                        
                        settings.Subscription.HasPurchased = true;
                        // Expiry is projected from the transaction date. If TryVerifyPurchaseAsync
                        // then fails, it overwrites ExpirationDate with the current time while
                        // HasPurchased stays true.
                        settings.Subscription.ExpirationDate = GetExpirationDate(recentSub);
                        await TryVerifyPurchaseAsync(recentSub, silent);
                    }
                }
            }

            // This is reached when there are no purchases, the list is null, or the newest
            // purchase is not Purchased. Setting expiry to now marks the subscription as already
            // lapsed.
            if (!grantEntitlements)
            {
                // test revert to false
                settings.Subscription.HasPurchased = false;
                settings.Subscription.HasVerifiedPurchase = false;

                settings.Subscription.ExpirationDate = DateTime.UtcNow;
            }
        }
        catch (Exception ex)
        {
            // An exception keeps whatever flags were written before it. Unlike
            // RestorePurchaseAsync, this path does not set ErrorDuringPurchase.
            firebase.LogException(nameof(CheckPurchasesAsync), ex);
        }
        finally
        {
            await billing.DisconnectAsync();
            _isBusy = false;
        }
    }

    /// <summary>
    /// Each of the three guarded methods returns at once while this flag is set and clears it in
    /// its finally block, so overlapping calls are dropped rather than queued.
    /// </summary>
    private bool _isBusy;

    /// <summary>
    /// Starts a store purchase for productIdSub once TryConnect's network, backend and store checks
    /// pass. An AlreadyOwned error is resolved to the newest owned subscription, which may have a
    /// different product id than the one requested. Any other purchase error alerts the user and
    /// sets ErrorDuringPurchase.
    /// </summary>
    public async Task PurchaseSubscriptionAsync(string productIdSub)
    {
        // Check if there is already a ongoing purchase
        if (_isBusy)
        {
            return;
        }

        // Set Busy
        _isBusy = true;

        try
        {
            // Connect to billing
            var connected = await TryConnect();
            if (!connected)
            {
                _isBusy = false;
                return;
            }

            InAppBillingPurchase? purchase = null;

            try
            {
                // Purchase
                purchase = await CrossInAppBilling.Current.PurchaseAsync(productIdSub, ItemType.Subscription);
            }
            catch (InAppBillingPurchaseException firstPurchaseEx)
            {
                // Log Exception
                firebase.LogException(nameof(PurchaseSubscriptionAsync), firstPurchaseEx);

                // Did the user try to purchase the same item again?
                if (firstPurchaseEx.PurchaseError == PurchaseError.AlreadyOwned)
                {
                    // We need to check if we own it already, and if so, find it
                    var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.Subscription);

                    if (purchases?.Any() ?? false)
                    {
                        purchase = purchases
                            .OrderByDescending(i => i.TransactionDateUtc)
                            .FirstOrDefault();
                    }
                }
                else
                {
                    await HandleInAppBillingPurchaseException(firstPurchaseEx);
                    settings.Subscription.ErrorDuringPurchase = true;
                }
            }

            // Null here means the purchase failed or was cancelled, or the AlreadyOwned lookup
            // found nothing. The return still passes through finally, which disconnects and clears
            // _isBusy.
            if (purchase is null)
            {
                settings.Subscription.HasPurchased = false;
                settings.Subscription.HasVerifiedPurchase = false;
                return;
            }
            
            // Any other state, such as pending, leaves all subscription flags as they were.
            if (purchase.State == PurchaseState.Purchased)
            {    
                // finalize
                // Consume or Acknowledge it
                purchase.IsAcknowledged = await TryFinalizeAsync(purchase);
                settings.Subscription.HasPurchased = true;
                // Verification is cleared first, and only a Success reply in TryPostPurchaseAsync
                // sets it back to true.
                settings.Subscription.HasVerifiedPurchase = false;
                
                settings.Subscription.ExpirationDate = GetExpirationDate(purchase);
                await TryPostPurchaseAsync(purchase);
            }
        }
        catch (Exception error)
        {
            // Exceptions from TryConnect, the AlreadyOwned lookup or the backend post end up here,
            // after any flags already written.
            settings.Subscription.ErrorDuringPurchase = true;
            firebase.LogException(nameof(PurchaseSubscriptionAsync), error);
            await DisplayAlert.Debug("Exception", error.Message);
        }
        finally
        {
            await CrossInAppBilling.Current.DisconnectAsync();
            _isBusy = false;
        }
    }

    /// <summary>
    /// Uses the same newest-purchase scan as CheckPurchasesAsync, but behind TryConnect's alerts.
    /// Verification always runs silently here. If it leaves the purchase unverified, the purchase
    /// is posted to the backend as a new one, and failures of that post are shown to the user.
    /// </summary>
    public async Task RestorePurchaseAsync(bool silent)
    {
        // Check if there is already a ongoing purchase
        if (_isBusy)
        {
            return;
        }

        // Set Busy
        _isBusy = true;

        try
        {
            var connected = await TryConnect();
            if (!connected)
            {
                _isBusy = false;
                return;
            }

            var grantEntitlements = false;
            
            // Check for previous purchases
            var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.Subscription);
            if (purchases?.Any() ?? false)
            {
                var recentSub = purchases
                    .OrderByDescending(i => i.TransactionDateUtc)
                    .FirstOrDefault();
                
                if (recentSub != null)
                {
                    // finalize
                    // Consume or Acknowledge it
                    await TryFinalizeAsync(recentSub);

                    await DisplayAlert.Debug(nameof(RestorePurchaseAsync), $"{recentSub.State}");
                    if (recentSub.State == PurchaseState.Purchased)
                    {
                        grantEntitlements = true;
                        
                        settings.Subscription.HasPurchased = true;
                        settings.Subscription.ExpirationDate = GetExpirationDate(recentSub);
                        await TryVerifyPurchaseAsync(recentSub, true);
                        // The flag is false after a rejected verification. It is also false after
                        // an unreachable backend if it was already false, because
                        // TryVerifyPurchaseAsync leaves it unchanged in that case.
                        // TryPostPurchaseAsync rechecks the backend itself.
                        if (!settings.Subscription.HasVerifiedPurchase)
                        {
                            await TryPostPurchaseAsync(recentSub);
                        }
                    }
                }
            }
                
            if (!grantEntitlements)
            {
                // test revert to false
                settings.Subscription.HasPurchased = false;
                settings.Subscription.HasVerifiedPurchase = false;
                
                settings.Subscription.ExpirationDate = DateTime.UtcNow;
            }
        }
        catch (Exception ex)
        {
            firebase.LogException(nameof(RestorePurchaseAsync), ex);
            settings.Subscription.ErrorDuringPurchase = true;
        }
        finally
        {
            await CrossInAppBilling.Current.DisconnectAsync();
            _isBusy = false;
        }
    }

    /// <summary>
    /// Advances a date by one billing period of the product. AddMonths keeps the day of month where
    /// it exists and otherwise clamps to the last day of the next month, so the 31st becomes the
    /// 30th or the end of February. An unknown id returns the date unchanged, which
    /// GetExpirationDate uses as its stop signal.
    /// </summary>
    private static DateTime AddSubTime(DateTime dateTime, string productId)
    {
        if (productId == MONTHLY_SUBS_ID)
        {
            return dateTime.AddMonths(1);
        }

        if (productId == ANNUAL_SUBS_ID)
        {
            return dateTime.AddYears(1);
        }

        return dateTime;
    }

    /// <summary>
    /// Steps forward from the transaction date in whole periods until the result is no longer in
    /// the past, giving the end of the current period. For example, a monthly purchase made 40 days
    /// ago is 10 days in the past after one step and about 20 days ahead after the second, which is
    /// returned. An annual purchase made 400 days ago returns about 330 days ahead. A transaction
    /// date that is already in the future is returned as is.
    /// </summary>
    private static DateTime GetExpirationDate(InAppBillingPurchase recentSub)
    {
        var expirationDate = recentSub.TransactionDateUtc;

        while (expirationDate < DateTime.UtcNow)
        {
            var nextDate = AddSubTime(expirationDate, recentSub.ProductId);
            // An unrecognised product id adds no time, so without this break the loop would never
            // end. Instead the past transaction date is returned, which reads as expired.
            if (nextDate == expirationDate)
            {
                break;
            }

            expirationDate = nextDate;
        }

        return expirationDate;
    }

    /// <summary>
    /// Maps the two known ids to a period word and returns an empty string for anything else.
    /// </summary>
    private static string GetPeriodForProductId(string productId)
    {
        if (productId == MONTHLY_SUBS_ID)
        {
            return "month";
        }

        if (productId == ANNUAL_SUBS_ID)
        {
            return "year";
        }

        return string.Empty;
    }

    /// <summary>
    /// Turns a store purchase error into a user alert. UserCancelled and AlreadyOwned stay silent,
    /// and any error not listed gets the generic message.
    /// </summary>
    private static async Task HandleInAppBillingPurchaseException(InAppBillingPurchaseException? purchaseEx)
    {
        var error = string.Empty;
        
        switch (purchaseEx.PurchaseError)
        {
            case PurchaseError.AppStoreUnavailable:
                error = "Currently the app store seems to be unavailble. Try again later.";
                break;
            
            case PurchaseError.BillingUnavailable:
                error = "Billing seems to be unavailable, please try again later.";
                break;
            
            case PurchaseError.PaymentInvalid:
                error = "Payment seems to be invalid, please try again.";
                break;
            
            case PurchaseError.UserCancelled:
            case PurchaseError.AlreadyOwned:
                break;
            
            case PurchaseError.PaymentNotAllowed:
                error = "Payment does not seem to be enabled/allowed, please try again.";
                break;
            
            default:
                error = "Something has gone wrong, please try again.";
                break;
        }
        if (!string.IsNullOrWhiteSpace(error))
        {
            await DisplayAlert.Alert("Uh Oh!", error);
        }
    }
    
    /// <summary>
    /// Every arm yields a non-empty message, so an alert is always shown. Both callers pass only
    /// non-Success responses here.
    /// </summary>
    private static async Task ProcessResponseAsync(ResponseDto? response)
    {
        // Each verification status gets its message; any other status, or none, asks to try again later.
        var error  = response?.Status switch
        {
            (int)ResponseStatus.TokenExpired => "Your purchase expired. Please renew subscription.",
            
            (int)ResponseStatus.TokenNotValidInTime 
            or (int)ResponseStatus.TokenNotReal
            or (int)ResponseStatus.UnknownToken
            or (int)ResponseStatus.Error => "There is some problem with your purchase. Please contact support.",
            
            (int)ResponseStatus.NotPurchased => "Your purchase appears to be unfinished.",
            
            _ => "We are having trouble verifying your purchase. Please try again later."
        };
        
        if (!string.IsNullOrWhiteSpace(error))
        {
            await DisplayAlert.Alert("Hmmmm!", error);
        }
    }

    /// <summary>
    /// Checks three gates in order, and each failure shows its own alert and returns false: device
    /// internet access, the backend's IsRunningAsync, then the store connection. A true result
    /// leaves the store connected, so the caller must disconnect.
    /// </summary>
    private async Task<bool> TryConnect()
    {
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await DisplayAlert.Alert("Offline", "You seem to be offline, check your internet connectivity and try again.");
            return false;
        }

        if (!await backend.IsRunningAsync())
        {
            await DisplayAlert.Alert("Offline", "Our services are not running at the moment. Please try again later.");
            return false;
        }

        // Connect to billing
        var connected = await CrossInAppBilling.Current.ConnectAsync();
        if (!connected)
        {
            await DisplayAlert.Alert("Unable to Connect", "Unable to connect to the store, check your internet connectivity and try again.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true without a store call on any non-Android platform, or for a purchase that is
    /// already acknowledged. The || chain short-circuits, so GetAndroidResult only runs for an
    /// unacknowledged Android purchase.
    /// </summary>
    private async Task<bool> TryFinalizeAsync (InAppBillingPurchase recentSub)
    {
        var success = DeviceInfo.Platform != DevicePlatform.Android ||
                      (recentSub.IsAcknowledged ?? false) ||
                      await GetAndroidResult();

        return success;

        async Task<bool> GetAndroidResult()
        {
            try
            {
                var result = await CrossInAppBilling.Current.FinalizePurchaseAsync(new[] { recentSub.PurchaseToken });
                // Finalizing the single token yields a result list, and the first entry's Item2 is
                // the success flag. A null list gives false; an empty list throws inside the try,
                // is logged, and also gives false.
                return result?.First().Item2 ?? false;
            }
            catch (Exception exception)
            {
                firebase.LogException("FinalizePurchaseAsync", exception);
            }

            return false;
        }
    }
    
    /// <summary>
    /// Sends a newly made or restored purchase to the backend and sets HasVerifiedPurchase and
    /// ErrorDuringPurchase as a pair from the reply. Success means verified with no error. Any
    /// other reply, or an unreachable backend, gives the reverse and shows an alert.
    /// </summary>
    private async Task TryPostPurchaseAsync(InAppBillingPurchase purchase)
    {
        if (await backend.IsRunningAsync())
        {
            var response = await backend.PostPurchaseAsync(purchase);
            
            var error = $"{response?.Status} {response?.Message}";
            if (!string.IsNullOrWhiteSpace(error))
            {
                await DisplayAlert.Debug(nameof(TryPostPurchaseAsync), error);
            }
            
            if (response?.Status == (int) ResponseStatus.Success)
            {

                settings.Subscription.HasVerifiedPurchase = true;
                settings.Subscription.ErrorDuringPurchase = false;
                await DisplayAlert.Debug("Success", nameof(TryPostPurchaseAsync));
            }
            else
            {
                settings.Subscription.HasVerifiedPurchase = false;
                settings.Subscription.ErrorDuringPurchase = true;
                await ProcessResponseAsync(response);
            }
        }
        else
        {
            settings.Subscription.HasVerifiedPurchase = false;
            settings.Subscription.ErrorDuringPurchase = true;
            
            await DisplayAlert.Alert("Offline", "Our services are not running at the moment. Please try again later.");
        }
    }

    /// <summary>
    /// Asks the backend to confirm an existing purchase. A non-Success reply clears verification
    /// and sets ExpirationDate to now, overriding the projected date. If the backend is down,
    /// nothing in settings changes. silent hides only the user alerts, never the flag changes.
    /// </summary>
    private async Task TryVerifyPurchaseAsync(InAppBillingPurchase recentSub, bool silent)
    {
        if (await backend.IsRunningAsync())
        {
            var response = await backend.VerifyPurchaseAsync(recentSub);
            if (response?.Status == (int) ResponseStatus.Success)
            {
                settings.Subscription.HasVerifiedPurchase = true;
                await DisplayAlert.Debug("Success", nameof(TryVerifyPurchaseAsync));
            }
            else
            {
                settings.Subscription.HasVerifiedPurchase = false;
                settings.Subscription.ExpirationDate = DateTime.UtcNow;
                
                if (!silent)
                {
                    await ProcessResponseAsync(response);
                }
            }
        }
        else
        {
            if (!silent)
            {
                await DisplayAlert.Alert("Offline", "Our services are not running at the moment. Please try again later.");
            }
        }
    }
}
