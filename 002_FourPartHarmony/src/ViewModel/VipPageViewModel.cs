/*
 * Presents subscription status and prices for a VIP page as bindable properties, using the billing
 * service for actions and the settings' Subscription object as the source of status. Each public
 * action calls the billing service and then SetVip, which copies the current Subscription values
 * into the properties. Prices are fetched only when the subscription is not valid.
 */
#nullable enable
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Custom.Diagnostics;
using FourPartHarmony.Services;
using FphBase.Interfaces;

namespace FourPartHarmony.ViewModel
{
	public partial class VipPageViewModel : ObservableObject
	{
		private readonly IFirebaseAnalyticsService _firebase;
		private readonly IInAppBillingService _inAppBillingService;
		private readonly ISettings _settings;

		[ObservableProperty]
		string? annualPrice;

		[ObservableProperty]
		int daysRemaining;

		[ObservableProperty]
		DateTime? endDate;

		[ObservableProperty]
		bool isNotVIP;

		[ObservableProperty]
		bool isVIP;

		[ObservableProperty]
		string? monhtlyPrice;

		[ObservableProperty]
		bool shouldRestore;

		[ObservableProperty]
		bool subsEnabled;

		public VipPageViewModel(IInAppBillingService inAppBillingService, IFirebaseAnalyticsService firebase, ISettings settings)
		{
			_inAppBillingService = inAppBillingService;
			_firebase = firebase;

			_settings = settings;

			// The initial state comes from settings alone, with no billing call.
			SetVip();
		}

		public async Task CheckVip()
		{
			await _inAppBillingService.CheckPurchasesAsync(true);
			// GetPrice runs before SetVip, so the SubsEnabled value SetVip sets is the one left in
			// place.
			if (!_settings.Subscription!.IsValid)
			{
				await GetPrice();
			}
			SetVip();
		}

		public async Task Subscribe(bool monthlyChecked)
		{
			// Disables subscribing while the purchase runs; SetVip then re-enables it unless a
			// restore is needed.
			SubsEnabled = false;
			await _inAppBillingService!.PurchaseSubscriptionAsync(monthlyChecked ? "monthly_subs" : "annual_subs");
			SetVip();
		}

		public async Task Restore()
		{
			await _inAppBillingService.RestorePurchaseAsync(false);

			SetVip();
		}

		private async Task GetPrice()
		{
			var subscriptions = await _inAppBillingService.GetSubscriptionsAsync();

			if (subscriptions == null)
			{
				SubsEnabled = false;
				return;
			}

			try
			{
				// First throws InvalidOperationException when a product id is absent; the catch
				// logs it, and a monthly price already set stays set.
				var monthlySubs = subscriptions.First(x => x.ProductId == "monthly_subs");
				MonhtlyPrice = "Monthly - "+monthlySubs.LocalizedPrice;

				var annualSubs = subscriptions.First(x => x.ProductId == "annual_subs");
				AnnualPrice = "Annually - " + annualSubs.LocalizedPrice;

				SubsEnabled = true;
			}
			catch (InvalidOperationException ex)
			{
				_firebase.LogException("Unable to get subscription infromation", ex);
			}
		}

		private void SetVip()
		{
			IsVIP = _settings.Subscription!.IsValid;
			IsNotVIP = !IsVIP;
			DaysRemaining = _settings.Subscription.DaysRemaining;
			EndDate = _settings.Subscription.ExpirationDate;

			// For example, HasPurchased true and HasVerifiedPurchase false give ShouldRestore true
			// and SubsEnabled false.
			ShouldRestore = _settings.Subscription.HasPurchased && !_settings.Subscription.HasVerifiedPurchase;
			SubsEnabled = !ShouldRestore;
		}
	}
}
