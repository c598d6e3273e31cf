/*
 * Code-behind for a XAML resource dictionary, filled when constructed.
 */
using Microsoft.Maui.Controls;

namespace FourPartHarmony.Resources.Styles.Themes;

public partial class Green : ResourceDictionary {
    public Green() {
        // Loads the entries declared in the paired XAML file.
        InitializeComponent();
    }
}
