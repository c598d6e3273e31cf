/*
 * Exposes the subscription state, with remaining days and a validity flag, and asynchronous
 * prompts and navigation for the VIP purchase flow.
 */
using CommunityToolkit.Maui.Views;

namespace FphBase.Interfaces
{
    public interface ISubscriptionOptions
    {
        int DaysRemaining { get; }
        bool ErrorDuringPurchase { get; set; }
        DateTime? ExpirationDate { get; set; }
        bool HasPurchased { get; set; }
        bool HasVerifiedPurchase { get; set; }
        bool IsValid { get; }

        Task<bool> AskForVip();
        /// <summary>
        /// The Popup parameter is optional and defaults to null.
        /// </summary>
        Task AskForVipAndGo(Popup popup = null);
        Task GoToVip();
    }
}
