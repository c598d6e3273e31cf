namespace FphBase.Options
{
    /// <summary>
    /// Names of the themes the app can apply (the names UIThemeUtils.ApplyTheme knows).
    /// </summary>
    public static class UIThemes
    {
        public static List<string> Available =>
            ["Violet", "Violet (Dark)", "Blue", "Blue (Dark)", "Green", "Green (Dark)"];
    }
}
