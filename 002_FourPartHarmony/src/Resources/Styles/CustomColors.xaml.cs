/*
 * Backs a .NET MAUI resource dictionary; the constructor loads the entries its XAML declares.
 */
using Microsoft.Maui.Controls;

namespace FourPartHarmony.Resources.Styles
{
    public partial class CustomColors : ResourceDictionary
    {
        public CustomColors()
        {
            InitializeComponent();
        }
    }
}
