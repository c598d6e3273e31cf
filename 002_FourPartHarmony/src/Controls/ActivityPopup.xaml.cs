/*
 * Popup whose binding context is a new ActivityPopupViewModel; the string constructor also fills
 * that model's Text with the given label.
 */
using CommunityToolkit.Maui.Views;

namespace FourPartHarmony.Controls;

/// <summary>
/// ポップアップコントロール
/// </summary>

public partial class ActivityPopup : Popup {

	public ActivityPopup()
	{
		this.InitializeComponent();
		this.BindingContext = new ActivityPopupViewModel();
	}

	public ActivityPopup(string label) {
		this.InitializeComponent();
		// Without a label the Text stays null.
		this.BindingContext = new ActivityPopupViewModel() { Text = label };
    }
}
