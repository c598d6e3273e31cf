/*
 * Code-behind for a XAML resource dictionary whose constructor loads its XAML-declared resources.
 */
namespace FourPartHarmony.Resources.Styles.Themes;

public partial class VioletDark : Microsoft.Maui.Controls.ResourceDictionary
{
    public VioletDark()
    {
        InitializeComponent();
    }
}
