// Stand-in for CommunityToolkit.Maui (not served here): the builder hook. Nothing to register, since
// popups and alerts are shown by the host (see Popup.OpenPopupsChanged, Snackbar.Shown, Toast.Shown).
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}
