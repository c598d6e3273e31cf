// Stand-in for Plugin.MauiMTAdmob (the ad service, not to be had here): the banner options the app names.
namespace Plugin.MauiMTAdmob.Extra;

public enum BannerSize
{
    // The banner size the app names (XAML and code).
    Anchored = 5
}

public enum CollapsibleBannerMode
{
    None
}
