/*
 * A popup that binds to a view model holding the app's version text and closes when its OK button
 * is tapped.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace FourPartHarmony.Controls;

public partial class AboutPopup
{
	public AboutPopup()
	{
		InitializeComponent();
		BindingContext = new AboutPopupViewModel();
	}

    private void OK_Clicked(object sender, EventArgs e)
    {
        Close();
    }
}

public partial class AboutPopupViewModel : ObservableObject
{
    [ObservableProperty] private string version;

    public AboutPopupViewModel()
    {
        // Sets the generated property's backing field directly, because no binding exists yet to
        // notify.
        version = "(Version " + AppInfo.Current.VersionString + ")";
    }
}
