/*
 * Shows a popup for opening or saving files, with its view model built from the save flag and its
 * margin, fonts and width scaled through the display options.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Xaml;

namespace FourPartHarmony.Controls;

public partial class FileDialog : Popup
{
    public FileDialog(bool save = false)
    {
        InitializeComponent();
        // The view model is handed this popup, and the accept text follows the flag: "Save" when
        // saving, "Open" otherwise.
        BindingContext = new FileDialogViewModel(this) { Save = save, AcceptText = save ? "Save" : "Open" };
        // recalculate padding etc
        fileList.Margin = FphBase.Options.DisplayOptions.Recalculate(new Thickness(5, 5));
        title.FontSize = FphBase.Options.DisplayOptions.Recalculate(24f);

        okButton.FontSize =
        cancelButton.FontSize = FphBase.Options.DisplayOptions.Recalculate(14.5);

        // Eighty percent of the screen width, so a 400 dp wide screen gives a minimum of 320 dp.
        border.MinimumWidthRequest = FphBase.Options.DisplayOptions.WidthDp * 0.8f;
    }

    public FileDialogViewModel ViewModel => (FileDialogViewModel)BindingContext;
}
