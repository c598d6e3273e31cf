// Stand-in for Plugin.MauiMTAdmob's banner view (the ad service, not to be had here): an empty view
// that only notes that an ad was asked for (and tells the host, through Requested); no ad is shown.
using Microsoft.Maui.Controls;
using Plugin.MauiMTAdmob.Extra;

namespace Plugin.MauiMTAdmob.Controls;

public class MTAdView : View
{
    public BannerSize AdSize { get; set; }
    public string AdsId { get; set; } = string.Empty;

    /// <summary>Raised by LoadAd (sender: the banner).</summary>
    public static event EventHandler? Requested;

    /// <summary>True once LoadAd was called.</summary>
    public bool AdRequested { get; private set; }

    public void LoadAd() => LoadAd(CollapsibleBannerMode.None);

    public void LoadAd(CollapsibleBannerMode mode)
    {
        AdRequested = true;
        Requested?.Invoke(this, EventArgs.Empty);
    }
}
