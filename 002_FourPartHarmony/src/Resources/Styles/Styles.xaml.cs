/*
 * Resource dictionary whose constructor loads the resources declared in its paired XAML.
 */
namespace FourPartHarmony.Resources.Styles;
public partial class Styles : ResourceDictionary
{
    public Styles()
    {
        InitializeComponent();
    }
}
