/*
 * Binds the page to its rules view model, shows or hides a banner ad by subscription validity,
 * opens an info popup for a rule's error type and sends VIP taps to the subscription prompt.
 */
using CommunityToolkit.Maui.Views;
using FphBase.Interfaces;
using FphBase.ViewModel;
using FourPartHarmony.Controls;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FourPartHarmony.Views;
public partial class RulesSettingsPage : ContentPage  {
	readonly ISettings _settings;
	public RulesSettingsPage(RulesSettingsPageViewModel viewModel, ISettings settings){
		InitializeComponent();
		BindingContext = viewModel;
		Loaded += RulesSettingsPage_Loaded;
		_settings = settings;
	}

	protected override void OnAppearing()	{
		base.OnAppearing();
		ForceLayout();
        // Repeats the banner check on each appearance, since Loaded may fire only once; the
        // handler ignores its null arguments.
        RulesSettingsPage_Loaded(null, null);

        ((RulesSettingsPageViewModel)BindingContext).SetVip();
    }

    private void ImageButton_Clicked(object sender, EventArgs e){
		// CommandParameter must hold an ErrorType, or the cast throws.
		var popup = new InfoPopup((ErrorType)((ImageButton)sender).CommandParameter);
		this.ShowPopup(popup);
    }

    private void RulesSettingsPage_Loaded(object? sender, EventArgs e)
    {
        if (_settings.Subscription.IsValid)
        {
			settingsBanner.IsVisible = false;
        }
        else
        {
           settingsBanner.LoadAd(Plugin.MauiMTAdmob.Extra.CollapsibleBannerMode.None);
            settingsBanner.IsVisible = true;
        }
    }

    private void Vip_Tapped(object sender, TappedEventArgs e)
    {
		
        _settings.Subscription.AskForVipAndGo(null);
    }
}
