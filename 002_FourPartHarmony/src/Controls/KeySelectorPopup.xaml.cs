/*
 * A popup for choosing a key: it binds to a shared view-model, scales its label, OK button and
 * circle to the screen's aspect ratio, and on OK closes with the view-model's selected key as its
 * result.
 */
using CommunityToolkit.Maui.Views;
using FphBase.Options;
using MusicLib.Theory;

namespace FourPartHarmony.Controls;

public partial class KeySelectorPopup : Popup
{
    public KeySelectorPopup()
    {
        InitializeComponent();
        // OkButton_Clicked reads the result from this same Instance, so the key returned is
        // whatever the bound controls left there.
        BindingContext = KeySelectorPopupViewModel.Instance;

        // Each known aspect ratio passes a base size through DisplayOptions.Recalculate; any other
        // ratio falls to the default arm, which uses a fixed size that is not recalculated.
        lblSelect.FontSize = btnOk.FontSize = DisplayOptions.AspectRatio switch
        {
            AspectRatio.ASPECT32 => DisplayOptions.Recalculate(22),
            AspectRatio.ASPECT43 => DisplayOptions.Recalculate(24),
            AspectRatio.ASPECT53 => DisplayOptions.Recalculate(24),
            AspectRatio.ASPECT169 => DisplayOptions.Recalculate(28),
            AspectRatio.ASPECT1610 => DisplayOptions.Recalculate(28),
            AspectRatio.ASPECT209 => DisplayOptions.Recalculate(28),
            _ => 14
        };
        lblSelect.Padding = DisplayOptions.AspectRatio switch
        {
            AspectRatio.ASPECT32 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT43 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT53 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT169 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT1610 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT209 => DisplayOptions.Recalculate(new Thickness(10)),
            _ => new Thickness(15)
        };
        btnOk.Padding = DisplayOptions.AspectRatio switch
        {
            AspectRatio.ASPECT32 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT43 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT53 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT169 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT1610 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT209 => DisplayOptions.Recalculate(new Thickness(10)),
            _ => new Thickness(5)
        };
        circle.Padding = DisplayOptions.AspectRatio switch
        {
            AspectRatio.ASPECT32 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT43 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT53 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT169 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT1610 => DisplayOptions.Recalculate(new Thickness(10)),
            AspectRatio.ASPECT209 => DisplayOptions.Recalculate(new Thickness(10)),
            _ => new Thickness(15)
        };

        // Width is 80% of the screen width; height is the full screen width plus a recalculated 56
        // for the button row. For example, WidthDp 400 gives a 320-wide popup that is 400 plus
        // Recalculate(56) tall.
        Size = new Size(DisplayOptions.WidthDp * 0.8f, DisplayOptions.WidthDp + DisplayOptions.Recalculate(56));
        // Setting all four requests keeps the circle a square whose side matches the popup width,
        // 320 in the example above.
        circle.WidthRequest = circle.HeightRequest = circle.MinimumWidthRequest = circle.MinimumHeightRequest
            = DisplayOptions.WidthDp * 0.8f;
    }

    private void OkButton_Clicked(object sender, EventArgs e)
    {
        // The key is handed back as the popup's result to the code that showed it.
        Close(KeySelectorPopupViewModel.Instance.SelectedKey);
    }
}
