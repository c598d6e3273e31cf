/*
 * Sets up the page where a user buys, restores or manages a VIP subscription. The view model
 * passed to the constructor becomes the BindingContext, and every handler here casts it back to
 * call CheckVip, Subscribe or Restore. Font sizes and grid padding do not come from the page size:
 * they come from the aspect ratio held in FphBase.Options.DisplayOptions, and one of six SetAspect
 * methods is applied on each appearance and each size change. The purchase and restore handlers
 * show a busy popup for as long as the view model call runs.
 */
using CommunityToolkit.Maui.Views;
using FourPartHarmony.Controls;
using FourPartHarmony.ViewModel;

namespace FourPartHarmony.Views;

public partial class VipPage : ContentPage
{
    public VipPage(VipPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // Re-applies the sizing on every resize, so sizes follow any change to the stored aspect
        // ratio without reopening the page.
        SizeChanged += VipPage_SizeChanged;
    }

    /// <summary>
    /// async void is required because this overrides a void method, so the CheckVip await cannot be
    /// awaited by the caller.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The cast assumes the BindingContext is still the view model set in the constructor; any
        // other object here throws InvalidCastException.
        var viewModel = (VipPageViewModel)BindingContext;
        // Calls the size handler directly with null arguments, which works because the handler
        // reads neither. Sizing is applied before the await, so fonts are set even while CheckVip
        // is still running.
        VipPage_SizeChanged(null, null);
        await viewModel.CheckVip();
    }


    /// <summary>
    /// Picks the sizing method from the stored aspect ratio, not from this page's current width or
    /// height. If the value matches none of the six cases, nothing is changed and the current sizes
    /// stay.
    /// </summary>
    private void VipPage_SizeChanged(object? sender, EventArgs e)
    {
        switch (FphBase.Options.DisplayOptions.AspectRatio)
        {
            case FphBase.Options.AspectRatio.ASPECT32:
                SetAspect32();
                break;

            case FphBase.Options.AspectRatio.ASPECT43:
                SetAspect43();
                break;

            case FphBase.Options.AspectRatio.ASPECT53:
                SetAspect53();
                break;

            case FphBase.Options.AspectRatio.ASPECT169:
                SetAspect169();
                break;

            case FphBase.Options.AspectRatio.ASPECT1610:
                SetAspect1610();
                break;

            case FphBase.Options.AspectRatio.ASPECT209:
                SetAspect209();
                break;
        }
    }

    #region Event Handlers


    /// <summary>
    /// Handles both subscription buttons. The sender decides the plan: btnMonthly passes true to
    /// Subscribe and any other sender passes false.
    /// </summary>
    private async void btnSubscribe_Clicked(object sender, EventArgs e)
    {
        var popup = new ActivityPopup("Processing your payment");
        // The popup task is discarded rather than awaited, because awaiting would block here until
        // the popup closed and Subscribe would never start.
        _ = this.ShowPopupAsync(popup);

        try
        {
            await ((VipPageViewModel)BindingContext).Subscribe(sender == btnMonthly);
        }
        finally
        {
            // Closing in finally removes the popup even when Subscribe throws. Without it the busy
            // popup would stay on screen after a failure.
            popup.Close();
        }
    }


    /// <summary>
    /// Opens the store's subscription management page in the system browser with a fixed address.
    /// Any exception thrown before OpenAsync returns is caught and dropped, so a failure leaves the
    /// page as it was.
    /// </summary>
    private void btnManageSubs_Clicked(object sender, EventArgs e)
    {
        try
        {
            Uri uri = new ("https://play.google.com/store/account/subscriptions?package=com.calbetix.fourpartharmony");
            Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Follows the same pattern as the subscribe handler: show the popup without awaiting it, run
    /// Restore, and close the popup in finally whether or not Restore throws.
    /// </summary>
    private async void bntRestore_Clicked(object sender, EventArgs e)
    {
        var popup = new ActivityPopup("Restoring your purchase");
        _ = this.ShowPopupAsync(popup);

        try
        {
            await ((VipPageViewModel)BindingContext).Restore();
        }
        finally
        {
            popup.Close();
        }
    }
    #endregion

    #region Aspect Ratio Setting

    /// <summary>
    /// Every SetAspect method sets the same controls: the purchase labels, both plan buttons, the
    /// entitlement labels, the manage button and the padding of noVipGrid and vipGrid. Both grids
    /// are sized on every call. Each base value goes through DisplayOptions.Recalculate, so an
    /// added control must be given a size in all six methods.
    /// </summary>
    public void SetAspect32()
    {
        labelVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(30.4f);

        labelYouGet.FontSize = labelNoAds.FontSize = labelAllFeatures.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);

        labelFutureOnes.FontSize = FphBase.Options.DisplayOptions.Recalculate(9.12f);
        labelAnd.FontSize = FphBase.Options.DisplayOptions.Recalculate(7.6f);

        labelSupportLine1.FontSize = labelSupportLine2.FontSize = labelSupportLine3.FontSize = labelSupportLine4.FontSize = labelSupportLine5.FontSize = labelSupportLine6.FontSize = FphBase.Options.DisplayOptions.Recalculate(7.6f);

        btnMonthly.FontSize = bntAnnually.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);


        labelYourEntitlements.FontSize = FphBase.Options.DisplayOptions.Recalculate(27.36f);
        labelNoAdsEnt.FontSize = labelAllFeaturesEnt.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);
        labelYourVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(13.68f);

        labelDaysRemainig.FontSize = FphBase.Options.DisplayOptions.Recalculate(18.24f);
        labelStartDate.FontSize = FphBase.Options.DisplayOptions.Recalculate(12.16f);
        btnManageSubs.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);

        // Both grids get the same padding. Recalculate is also called with a Thickness here, not
        // only with font sizes.
        noVipGrid.Padding = vipGrid.Padding = FphBase.Options.DisplayOptions.Recalculate(new Thickness(15.2f));
    }

    /// <summary>
    /// Differs from SetAspect32 only in a smaller heading (27.36 against 30.4) and smaller
    /// labelYouGet and plan buttons (13.68 against 15.2). labelNoAds, labelAllFeatures and every
    /// entitlement value are the same.
    /// </summary>
    public void SetAspect43()
    {
        labelVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(27.36f);

        labelYouGet.FontSize = FphBase.Options.DisplayOptions.Recalculate(13.68f);
        labelNoAds.FontSize = labelAllFeatures.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);

        labelFutureOnes.FontSize = FphBase.Options.DisplayOptions.Recalculate(9.12f);
        labelAnd.FontSize = labelSupportLine1.FontSize = labelSupportLine2.FontSize = labelSupportLine3.FontSize = labelSupportLine4.FontSize = labelSupportLine5.FontSize = labelSupportLine6.FontSize = FphBase.Options.DisplayOptions.Recalculate(7.6f);

        btnMonthly.FontSize = bntAnnually.FontSize = FphBase.Options.DisplayOptions.Recalculate(13.68f);


        labelYourEntitlements.FontSize = FphBase.Options.DisplayOptions.Recalculate(27.36f);
        labelNoAdsEnt.FontSize = labelAllFeaturesEnt.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);
        labelYourVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(13.68f);

        labelDaysRemainig.FontSize = FphBase.Options.DisplayOptions.Recalculate(18.24f);
        labelStartDate.FontSize = FphBase.Options.DisplayOptions.Recalculate(12.16f);
        btnManageSubs.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);

        noVipGrid.Padding = vipGrid.Padding = FphBase.Options.DisplayOptions.Recalculate(new Thickness(15.2f));
    }

    /// <summary>
    /// Uses larger purchase text than SetAspect32: 18.24 for labelYouGet, the feature labels and
    /// the buttons, and 9.12 for labelAnd and the support lines. Padding is 22.8 against 15.2. The
    /// entitlement values are the same as in the shorter ratios.
    /// </summary>
    public void SetAspect53()
    {
        labelVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(30.4f);

        labelYouGet.FontSize = labelNoAds.FontSize = labelAllFeatures.FontSize = FphBase.Options.DisplayOptions.Recalculate(18.24f);

        labelFutureOnes.FontSize = FphBase.Options.DisplayOptions.Recalculate(10.639999f);

        labelAnd.FontSize = labelSupportLine1.FontSize = labelSupportLine2.FontSize = labelSupportLine3.FontSize = labelSupportLine4.FontSize = labelSupportLine5.FontSize = labelSupportLine6.FontSize = FphBase.Options.DisplayOptions.Recalculate(9.12f);

        btnMonthly.FontSize = bntAnnually.FontSize = FphBase.Options.DisplayOptions.Recalculate(18.24f);

        labelYourEntitlements.FontSize = FphBase.Options.DisplayOptions.Recalculate(27.36f);
        labelNoAdsEnt.FontSize = labelAllFeaturesEnt.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);
        labelYourVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(13.68f);

        labelDaysRemainig.FontSize = FphBase.Options.DisplayOptions.Recalculate(18.24f);
        labelStartDate.FontSize = FphBase.Options.DisplayOptions.Recalculate(12.16f);
        btnManageSubs.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);

        noVipGrid.Padding = vipGrid.Padding = FphBase.Options.DisplayOptions.Recalculate(new Thickness(22.8f));
    }

    /// <summary>
    /// Matches SetAspect32 in every label, but both plan buttons get 22.8 instead of 15.2 and the
    /// grid padding is 22.8.
    /// </summary>
    public void SetAspect169()
    {
        labelVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(30.4f);

        labelYouGet.FontSize = labelNoAds.FontSize = labelAllFeatures.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);

        labelFutureOnes.FontSize = FphBase.Options.DisplayOptions.Recalculate(9.12f);
        labelAnd.FontSize = FphBase.Options.DisplayOptions.Recalculate(7.6f);

        labelSupportLine1.FontSize = labelSupportLine2.FontSize = labelSupportLine3.FontSize = labelSupportLine4.FontSize = labelSupportLine5.FontSize = labelSupportLine6.FontSize = FphBase.Options.DisplayOptions.Recalculate(7.6f);

        btnMonthly.FontSize = bntAnnually.FontSize = FphBase.Options.DisplayOptions.Recalculate(22.8f);

        labelYourEntitlements.FontSize = FphBase.Options.DisplayOptions.Recalculate(27.36f);
        labelNoAdsEnt.FontSize = labelAllFeaturesEnt.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);
        labelYourVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(13.68f);

        labelDaysRemainig.FontSize = FphBase.Options.DisplayOptions.Recalculate(18.24f);
        labelStartDate.FontSize = FphBase.Options.DisplayOptions.Recalculate(12.16f);
        btnManageSubs.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);

        noVipGrid.Padding = vipGrid.Padding = FphBase.Options.DisplayOptions.Recalculate(new Thickness(22.8f));
    }

    /// <summary>
    /// Uses the smallest base values of the six methods for nearly every control, for example 22.8
    /// for the heading and 6.08 for the support lines. It is also the only one that scales down the
    /// entitlement labels, with 20.52 against 27.36 for labelYourEntitlements. Padding is 16.72.
    /// </summary>
    public void SetAspect1610()
    {
        labelVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(22.8f);

        labelYouGet.FontSize = labelNoAds.FontSize = labelAllFeatures.FontSize = FphBase.Options.DisplayOptions.Recalculate(11.4f);

        labelFutureOnes.FontSize = FphBase.Options.DisplayOptions.Recalculate(7.6f);

        labelAnd.FontSize = FphBase.Options.DisplayOptions.Recalculate(6.08f);

        labelSupportLine1.FontSize = labelSupportLine2.FontSize = labelSupportLine3.FontSize = labelSupportLine4.FontSize = labelSupportLine5.FontSize = labelSupportLine6.FontSize = FphBase.Options.DisplayOptions.Recalculate(6.08f);

        btnMonthly.FontSize = bntAnnually.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);


        labelYourEntitlements.FontSize = FphBase.Options.DisplayOptions.Recalculate(20.52f);
        labelNoAdsEnt.FontSize = labelAllFeaturesEnt.FontSize = FphBase.Options.DisplayOptions.Recalculate(11.4f);
        labelYourVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(10.639999f);

        labelDaysRemainig.FontSize = FphBase.Options.DisplayOptions.Recalculate(13.68f);
        labelStartDate.FontSize = FphBase.Options.DisplayOptions.Recalculate(10.639999f);
        btnManageSubs.FontSize = FphBase.Options.DisplayOptions.Recalculate(11.4f);

        noVipGrid.Padding = vipGrid.Padding = FphBase.Options.DisplayOptions.Recalculate(new Thickness(16.72f));
    }

    /// <summary>
    /// Uses the largest purchase values: 12.16 for labelFutureOnes, 10.639999 for labelAnd and the
    /// support lines, and 22.8 for the buttons. The entitlement labels and the 22.8 padding match
    /// SetAspect53 and SetAspect169.
    /// </summary>
    public void SetAspect209()
    {
        labelVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(30.4f);

        labelYouGet.FontSize = labelNoAds.FontSize = labelAllFeatures.FontSize = FphBase.Options.DisplayOptions.Recalculate(18.24f);

        labelFutureOnes.FontSize = FphBase.Options.DisplayOptions.Recalculate(12.16f);
        labelAnd.FontSize = labelSupportLine1.FontSize = labelSupportLine2.FontSize = labelSupportLine3.FontSize = labelSupportLine4.FontSize = labelSupportLine5.FontSize = labelSupportLine6.FontSize = FphBase.Options.DisplayOptions.Recalculate(10.639999f);

        btnMonthly.FontSize = bntAnnually.FontSize = FphBase.Options.DisplayOptions.Recalculate(22.8f);

        labelYourEntitlements.FontSize = FphBase.Options.DisplayOptions.Recalculate(27.36f);
        labelNoAdsEnt.FontSize = labelAllFeaturesEnt.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);
        labelYourVipMembership.FontSize = FphBase.Options.DisplayOptions.Recalculate(13.68f);

        labelDaysRemainig.FontSize = FphBase.Options.DisplayOptions.Recalculate(18.24f);
        labelStartDate.FontSize = FphBase.Options.DisplayOptions.Recalculate(12.16f);
        btnManageSubs.FontSize = FphBase.Options.DisplayOptions.Recalculate(15.2f);

        noVipGrid.Padding = vipGrid.Padding = FphBase.Options.DisplayOptions.Recalculate(new Thickness(22.8f));
    }
    #endregion
}
