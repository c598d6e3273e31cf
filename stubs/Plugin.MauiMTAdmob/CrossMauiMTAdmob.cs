// Stand-in for Plugin.MauiMTAdmob (the ad service, not to be had here): the settings the app makes
// are kept; no ad is ever requested or shown.
using Microsoft.Maui.Hosting;

namespace Plugin.MauiMTAdmob;

public static class CrossMauiMTAdmob
{
    public static MauiMTAdmob Current { get; } = new();
}

public class MauiMTAdmob
{
    public bool ComplyWithFamilyPolicies { get; set; }
    public bool UseRestrictedDataProcessing { get; set; }

    public void OnResume()
    {
    }
}

public static class MauiMTAdmobExtensions
{
    public static MauiAppBuilder UseMauiMTAdmob(this MauiAppBuilder builder) => builder;
}
