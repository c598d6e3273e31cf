using CommunityToolkit.Maui.Views;
using FphBase.Interfaces;

namespace FphBase.Utilities
{
    /// <summary>
    /// The VIP subscription state, kept in Preferences so it holds between starts. The billing
    /// service writes it; a subscription is valid only for a purchase the backend verified and
    /// whose expiration date has not passed.
    /// </summary>
    public class SubscriptionOptions : ISubscriptionOptions
    {
        public int DaysRemaining => ExpirationDate is DateTime date && date > DateTime.UtcNow
            ? (int)Math.Ceiling((date - DateTime.UtcNow).TotalDays)
            : 0;

        public bool ErrorDuringPurchase
        {
            get => Preferences.Default.Get("ErrorDuringPurchase", false);
            set => Preferences.Default.Set("ErrorDuringPurchase", value);
        }

        /// <summary>
        /// UTC; null when nothing was ever bought.
        /// </summary>
        public DateTime? ExpirationDate
        {
            get => Preferences.Default.ContainsKey("ExpirationDate")
                ? Preferences.Default.Get("ExpirationDate", DateTime.MinValue)
                : null;
            set
            {
                if (value is DateTime date)
                {
                    Preferences.Default.Set("ExpirationDate", date);
                }
                else
                {
                    Preferences.Default.Remove("ExpirationDate");
                }
            }
        }

        public bool HasPurchased
        {
            get => Preferences.Default.Get("HasPurchased", false);
            set => Preferences.Default.Set("HasPurchased", value);
        }

        public bool HasVerifiedPurchase
        {
            get => Preferences.Default.Get("HasVerifiedPurchase", false);
            set => Preferences.Default.Set("HasVerifiedPurchase", value);
        }

        public bool IsValid => HasPurchased && HasVerifiedPurchase && ExpirationDate > DateTime.UtcNow;

        /// <summary>
        /// Tells the user the feature is for VIP members; true when they want to become one.
        /// </summary>
        public Task<bool> AskForVip()
        {
            return DisplayAlert.Alert("VIP", "This is a VIP feature. Would you like to become a VIP member?", "Yes", "No");
        }

        /// <summary>
        /// Asks, and on yes closes the popup the question came from and opens the VIP page.
        /// </summary>
        public async Task AskForVipAndGo(Popup popup = null)
        {
            if (await AskForVip())
            {
                popup?.Close();
                await GoToVip();
            }
        }

        public Task GoToVip()
        {
            return Shell.Current.GoToAsync("//VipPage");
        }
    }
}
