namespace FourPartHarmony.Views
{
    using FourPartHarmony.ViewModel;
    using Microsoft.Maui.Controls;

    /// <summary>
    /// Defines the <see cref="SettingsPage" />.
    /// </summary>
    public partial class SettingsPage : Microsoft.Maui.Controls.ContentPage
    {

    }
}
