/*
 * Resource dictionary whose constructor fills itself from its paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace FourPartHarmony.Resources.Styles.Themes
{
    public partial class BlueDark : ResourceDictionary
    {
        public BlueDark()
        {
            InitializeComponent();
        }
    }
}
