// Stand-in for Plugin.MauiMTAdmob (the ad service, not to be had here): the banner options the app names.
namespace Plugin.MauiMTAdmob.Extra;

public enum BannerSize
{
    // The app names this size both as "Anchored" (XAML) and as (BannerSize)5 (code).
    Anchored = 5
}

public enum CollapsibleBannerMode
{
    None
}
