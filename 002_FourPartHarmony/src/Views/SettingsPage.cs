/*
 * Settings screen bound to its view model that shows the ad banner only while the subscription is
 * invalid, re-checking each time the page appears. It also asks before downloading the instruments
 * library, shows a popup during the download and falls back to piano on cancel or failure, and
 * opens the rules page or the VIP flow.
 */
using CommunityToolkit.Maui.Views;
using FourPartHarmony.Controls;
using FourPartHarmony.ViewModel;
using FphBase.Interfaces;
using FphBase.Utilities;

namespace FourPartHarmony.Views;

public partial class SettingsPage : ContentPage
{
    private readonly RulesSettingsPage _rulesSettingsPage;
    private readonly ISettings _settings;

    public SettingsPage(SettingsPageViewModel viewModel, 
                        RulesSettingsPage rulesSettingsPage, 
                        ISettings settings) 
    {
        _rulesSettingsPage = rulesSettingsPage;
        _settings = settings;
        InitializeComponent();
        BindingContext = viewModel;
        Loaded += SettingsPage_Loaded;
    }
    
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Re-runs the banner check on every appearance, not only on first load, so a subscription
        // change made while away shows up.
        SettingsPage_Loaded(null, null);
        ((SettingsPageViewModel)BindingContext).SetVip();
    }

    async void radioPlayinstruments_Clicked(object sender, EventArgs e)
    {
        // Once installed, choosing instruments needs no download or prompt.
        if (_settings.InstrumentsDownloaded)
            return;

        bool goAhead = await FphBase.Utilities.DisplayAlert.Alert("Download", "You are going to download 8MB of data. Continue?", "Continue", "Cancel");

        var viewModel = (SettingsPageViewModel)BindingContext;
        if (!goAhead)
        {
            // On cancel the selection goes back to piano.
            viewModel.PlayPiano = true;
            return;
        }

        var popup = new ActivityPopup("Downloading and installing instruments library.");
        // Not awaited, since the toolkit's task finishes only when the popup closes; the popup is
        // closed by hand after the download.
        this.ShowPopupAsync(popup);
        bool ok = await viewModel.DownloadInstruments();
        popup.Close();

        if (!ok)
        {
            // A failed download also reverts to piano, as the library is not installed.
            viewModel.PlayPiano = true;
            await FphBase.Utilities.DisplayAlert.Alert("Error", "Download failied. Please try again later.");
        }
    }

    private void SelectRules_Clicked(object sender, EventArgs e)
    {
        Navigation.PushAsync(_rulesSettingsPage);
    }

    private void SettingsPage_Loaded(object sender, EventArgs e)
    {
        if (!_settings.Subscription.IsValid)
        {
            settingsBanner.LoadAd();
            settingsBanner.IsVisible = true;
        }
        else
        {
            settingsBanner.IsVisible = false;
        }
    }

    private void Vip_Tapped(object sender, TappedEventArgs e)
    {
        _settings.Subscription.AskForVipAndGo();
    }
}
