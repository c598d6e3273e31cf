/*
 * Rebuilds the application's merged resource dictionaries for a named colour theme: CustomColors
 * first, then one palette, then Styles, and finally sets the light or dark app theme from the
 * name.
 */
using FourPartHarmony.Resources.Styles;
using FourPartHarmony.Resources.Styles.Themes;
using Microsoft.Maui.ApplicationModel;

namespace FourPartHarmony.Utilities;

public static class UIThemeUtils
{
    #region Methods

    public static void ApplyTheme(string theme)
    {
        var dict = Application.Current?.Resources.MergedDictionaries;

        // Remove Elements
        if (dict is not null)
        {
            if (dict.Any())
                dict.Clear();

            dict.Add(new CustomColors());
        }

        // Any unmatched name, including an empty one, falls back to the Violet palette.
        switch (theme)
        {
            case "Blue":
                dict?.Add(new Blue());
                break;
            case "Green":
                dict?.Add(new Green());
                break;
            case "Green (Dark)":
                dict?.Add(new GreenDark());
                break;
            case "Blue (Dark)":
                dict?.Add(new BlueDark());
                break;
            case "Violet (Dark)":
                dict?.Add(new VioletDark());
                break;
            default:
                dict?.Add(new Violet());
                break;

        }

        dict?.Add(new Styles());
        // A case-sensitive match on "Dark" decides the mode: "Blue (Dark)" gives Dark, while
        // "Violet" gives Light.
        Application.Current.UserAppTheme = theme.Contains("Dark")
            ? AppTheme.Dark
            : AppTheme.Light;
    }

    #endregion
}
