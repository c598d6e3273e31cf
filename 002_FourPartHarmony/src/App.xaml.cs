/*
 * Sets ad-policy flags, the theme and the keep-awake setting at construction, and keeps a shared
 * static chords player tied to lifecycle events. The player is created on start and resume and
 * disposed on sleep and cleanup, so Player is null while the app is in the background. On start
 * and resume, purchases are restored if the last purchase failed and are checked otherwise. Start
 * also sends device stats to the backend.
 */
using Custom.Diagnostics;
using FourPartHarmony.Services;
using FphBase.Interfaces;
using Plugin.Maui.Audio;

namespace FourPartHarmony;

public partial class App : Application
{
    private readonly IFirebaseAnalyticsService _firebase;
    private readonly IInAppBillingService _inAppBillingService;
    private readonly IBackendService _backendService;
    private readonly ISettings _settings;
    public App(IInAppBillingService inAppBillingService,
        IBackendService backendService,
        IFirebaseAnalyticsService firebase,
        ISettings settings)
    {
        _firebase = firebase;
        _inAppBillingService = inAppBillingService;
        _settings = settings;
        _backendService = backendService;
        InitializeComponent();

        Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.ComplyWithFamilyPolicies = true;
        Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.UseRestrictedDataProcessing = true;

        // Runs before the settings are applied, so it reads UserAppTheme as it stands at that
        // moment.
        ForceUserAppTheme();
        _settings.ApplySettings();
        Utilities.UIThemeUtils.ApplyTheme(_settings.Theme);
        Microsoft.Maui.Devices.DeviceDisplay.Current.KeepScreenOn = _settings.StayAwake;
       

    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        return new Window(new AppShell());
    }

    /// <summary>
    /// Static so other code can reach the player without the App instance; callers must handle null
    /// between sleep and the next resume or start.
    /// </summary>
    public static Audio.ChordsPlayer? Player { get; private set; }

    protected override void CleanUp()
    {
        base.CleanUp();
        DisposeAudio();
    }

    protected override void OnResume()
    {
        base.OnResume();
        CreateAudio();
        // The billing tasks are not awaited, so the lifecycle method returns before the purchase
        // check completes.
        if (_settings.Subscription.ErrorDuringPurchase)
            _inAppBillingService.RestorePurchaseAsync(true);
        else
            _inAppBillingService.CheckPurchasesAsync(true);
        Plugin.MauiMTAdmob.CrossMauiMTAdmob.Current.OnResume();
    }

    protected override void OnSleep()
    {
        base.OnSleep();
        DisposeAudio();
    }

    protected override void OnStart()
    {
        base.OnStart();
        CreateAudio();

        if (_settings.Subscription.ErrorDuringPurchase)
            _inAppBillingService.RestorePurchaseAsync(true);
        else
            _inAppBillingService.CheckPurchasesAsync(true);

        // The stats describe the device, the display and the chosen theme.
        var deviceDetails = new Custom.DeviceDetails.GetDeviceInfo();

        var stats = new Common.Backend.Dto.StatsDto
        {
            DeviceId = deviceDetails.GetDeviceID(),
            Idiom = Microsoft.Maui.Devices.DeviceInfo.Current.Idiom.ToString(),
            Manufacturer = Microsoft.Maui.Devices.DeviceInfo.Current.Manufacturer,
            Model = Microsoft.Maui.Devices.DeviceInfo.Current.Model,
            OsVersion = Microsoft.Maui.Devices.DeviceInfo.Current.VersionString,
            Resolution = FphBase.Options.DisplayOptions.InfoStr(),
            Theme = _settings.Theme
        };

        _backendService.AddStats(stats);
    }

    void CreateAudio()
    {
        Player = new Audio.ChordsPlayer(AudioManager.Current, _firebase, _settings);
    }

    void DisposeAudio()
    {
        // Null-conditional because sleep or cleanup can run when no player exists.
        Player?.Dispose();
        Player = null;
    }
    private void ForceUserAppTheme()
    {
        // For example, Dark maps to ModeNightYes, while Unspecified falls through to following the
        // system.
        var nightMode = Microsoft.Maui.Controls.Application.Current.UserAppTheme switch
        {
            AppTheme.Light => AndroidX.AppCompat.App.AppCompatDelegate.ModeNightNo,
            AppTheme.Dark => AndroidX.AppCompat.App.AppCompatDelegate.ModeNightYes,
            _ => AndroidX.AppCompat.App.AppCompatDelegate.ModeNightFollowSystem
        };

        AndroidX.AppCompat.App.AppCompatDelegate.DefaultNightMode = nightMode;
    }
}
