using CommunityToolkit.Maui.Views;

namespace FourPartHarmony.Controls;

public partial class ChordPropertiesPopup : Popup
{
}
