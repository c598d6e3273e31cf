/*
 * A popup that sizes its layout to nine tenths of the display width and closes when its button is
 * clicked.
 */
using CommunityToolkit.Maui.Views;

namespace FourPartHarmony.Controls;

public partial class WelcomePopup : Popup
{
	public WelcomePopup()
	{
		InitializeComponent();

		this.layout.WidthRequest = FphBase.Options.DisplayOptions.WidthDp * 0.9f;
	}

	private void Button_Clicked(object sender, EventArgs e)
	{
		this.Close();
	}
}
