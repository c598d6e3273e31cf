/*
 * Code-behind for a XAML resource dictionary that loads its markup-defined resources on
 * construction.
 */
namespace FourPartHarmony.Resources.Styles.Themes;

public partial class Blue : ResourceDictionary
{
    public Blue()
    {
        // Without this call, none of the XAML-declared resources are added.
        InitializeComponent();
    }
}
