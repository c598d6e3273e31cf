/*
 * Backs a XAML resource dictionary whose constructor loads the markup's resources.
 */
using Microsoft.Maui.Controls;

namespace FourPartHarmony.Resources.Styles.Themes
{
    public partial class Violet : ResourceDictionary
    {
        public Violet()
        {
            InitializeComponent();
        }
    }
}
