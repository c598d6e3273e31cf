using CommunityToolkit.Maui.Views;
using FphBase.Interfaces;
using FphBase.Options;
using Microsoft.Extensions.DependencyInjection;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FourPartHarmony.Controls;

/// <summary>
/// Displayed when an infraction is encountered while
/// creating a practice scenario. Tells user what happened
/// and how to avoid the problem.
/// </summary>
public partial class InfoPopup : Popup
{
    public InfoPopup(ErrorType errorType)
	{
		InitializeComponent();
        // Services come from the running app's container, so this needs Application.Current and
        // its handler to exist; it throws if the popup is built before the app has a handler.
        var services = Application.Current!.Handler.MauiContext!.Services;
        // ISettings must be registered with the container, or the view model gets null.
        var settings = services.GetService<FphBase.Interfaces.ISettings>()!;
        BindingContext = new InfoPopupViewModel(errorType, settings);
        SetLayout();
    }

    private void Close_Clicked(object? sender, EventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// Adjust padding, etc. for current user's device so that popup 
    /// looks best to the user.
    /// </summary>
    private void SetLayout()
    {
        infoGrid.Margin = DisplayOptions.Recalculate(new Thickness(0));
        // Leaves a margin at the screen edges: a 400 dp wide display gives a 360 dp popup.
        infoGrid.WidthRequest = DisplayOptions.WidthDp * 0.9f;
        // Title and Close button share one font size so they scale together.
        title.FontSize = btnOk.FontSize = DisplayOptions.Recalculate(24f);
        title.Padding = DisplayOptions.Recalculate(new Thickness(10, 2));
        description.FontSize = DisplayOptions.Recalculate(20f);
        description.Padding = DisplayOptions.Recalculate(new Thickness(10, 10));
        btnOk.Margin = DisplayOptions.Recalculate(new Thickness(10, 10));
        btnOk.Padding = DisplayOptions.Recalculate(new Thickness(15, 5));
        scroll.HeightRequest = description.Height;
    }
}
