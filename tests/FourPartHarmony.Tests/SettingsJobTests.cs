/*
 * Drives the Settings and harmony-rules pages in the shared launched app, reaching controls by
 * name or by type-and-index paths such as "CollectionView#1[0]/Picker#2", then checks the stored
 * settings and their effects elsewhere: voice ranges and the voicings built from them, playback
 * tempo, locked VIP options, the errors list, screen and theme, and settings reloaded from the
 * preferences file. The app, voice ranges and preferences persist from test to test, so each test
 * starts from OpenSettings (human mode, default ranges) and restores in the end whatever else it
 * changed, such as the staff, the tempo or a rule switch.
 */
using System.Diagnostics;
using System.Reflection;
using FourPartHarmony.Resources.Styles.Themes;
using FourPartHarmony.ViewModel;
using FourPartHarmony.Views;
using FphBase.Interfaces;
using FphBase.Options;
using FphBase.Utilities;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using MusicLib.Theory;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FourPartHarmony.Tests;

/// <summary>The Settings and harmony-rules pages, driven in the launched app as a user would.</summary>
[Collection("App")]
public class SettingsJobTests(LaunchedApp launched)
{
    /// <summary>
    /// Resolved again from the app's services on each access.
    /// </summary>
    HeadlessApp App => launched.App;
    ISettings Settings => App.Services.GetRequiredService<ISettings>();
    VoiceLeadingPageViewModel VoiceLeading => App.Services.GetRequiredService<VoiceLeadingPageViewModel>();

    /// <summary>The Settings page in human-voice mode with its default ranges.</summary>
    void OpenSettings()
    {
        // A previous test may leave the app on the rules sub-page, and the menu then lands there;
        // Back returns to Settings.
        App.Menu("Settings");
        if (App.CurrentPage is RulesSettingsPage) App.Back();
        Assert.IsType<SettingsPage>(App.CurrentPage);
        // Human mode is chosen before "Set default values", because the defaults shown in a mode
        // are the ones that get reset.
        App.Tap("radioHuman");
        App.Tap("Set default values");
    }

    /// <summary>The Voice Leading page with an empty staff and C major's first scale chord.</summary>
    void OpenVoiceLeading()
    {
        App.Menu("Voice Leading");
        // Clears the staff on the app's thread. Selecting the first scale chord starts its
        // voicings in the background, so callers wait for them.
        App.Run(VoiceLeading.ClearChords);
        App.Select("scaleChordsCollection", 0);
    }

    [Fact]
    public void VoiceRangesSwitchWithTheModeAndReachTheVoicings()
    {
        OpenSettings();
        // In strings mode the soprano's upper-limit picker list starts at E6; index 3 of that list
        // is G6, which becomes Voice.Soprano's SafeHigh right away.
        App.Tap("radioStrings");
        Assert.Equal(["Violins 1", "Violins 2", "Violas", "Cellos"], App.Items("CollectionView#1").Cast<VoiceOption>().Select(v => v.Name));
        Assert.Equal([Notes.E6, Notes.F6, Notes.Fs6, Notes.G6], ((VoiceOption)App.Items("CollectionView#1")[0]).ToRange.Take(4));
        App.Select("CollectionView#1[0]/Picker#2", 3);
        Assert.Equal(Notes.G6, Voice.Soprano.Range.SafeHigh);

        // Human voices keep their own ranges; widening the soprano brings higher voicings.
        App.Tap("radioHuman");
        Assert.Equal(["Soprano", "Alto", "Tenor", "Bass"], App.Items("CollectionView#1").Cast<VoiceOption>().Select(v => v.Name));
        Assert.Equal(Notes.G5, Voice.Soprano.Range.SafeHigh);
        // The last entry of the human soprano's list is C6.
        App.Select("CollectionView#1[0]/Picker#2", ((VoiceOption)App.Items("CollectionView#1")[0]).ToRange.Count - 1);
        Assert.Equal(Notes.C6, Voice.Soprano.Range.SafeHigh);
        OpenVoiceLeading();
        // A soprano above G5 can only come from the widened range, so this wait shows that the new
        // range reached voicing generation.
        Assert.True(launched.WaitFor(() => VoiceLeading.VoiceLeadingChords.Any(v => v.Chords[0][VoiceKind.Soprano] > Notes.G5)));

        // Each mode keeps its own ranges: strings still have G6, and their defaults go back to E6
        // while the human soprano stays at C6 until defaults are set in human mode.
        App.Menu("Settings");
        App.Tap("radioStrings");
        Assert.Equal(Notes.G6, Voice.Soprano.Range.SafeHigh);
        App.Tap("Set default values");
        Assert.Equal(Notes.E6, Voice.Soprano.Range.SafeHigh);
        App.Tap("radioHuman");
        Assert.Equal(Notes.C6, Voice.Soprano.Range.SafeHigh);
        App.Tap("Set default values");
        OpenVoiceLeading();
        // After the reset, every voicing's soprano is back at or below G5.
        Assert.True(launched.WaitFor(() => VoiceLeading.VoiceLeadingChords.All(v => v.Chords[0][VoiceKind.Soprano] <= Notes.G5)));
    }

    [Fact]
    public void InstrumentsAreLockedForNonVipAndOfferTheVipPage()
    {
        OpenSettings();
        // Tapping a disabled control throws InvalidOperationException whose message contains
        // "disabled", and the instrument stays Piano.
        Assert.Contains("disabled", Assert.Throws<InvalidOperationException>(() => App.Tap("radioPlayInstruments")).Message);
        Assert.Equal(PlaybackInstrument.Piano, Settings.PlaybackInstrument);
        App.Tap("Label#1");
        // Label#1 opens a dialog titled "VIP"; answering yes moves to VipPage. The wait's result
        // is not checked, and the IsType assertion does the checking.
        Assert.Equal("VIP", App.CurrentDialog?.Title);
        App.Answer("yes");
        launched.WaitFor(() => App.CurrentPage is VipPage);
        Assert.IsType<VipPage>(App.CurrentPage);
    }

    [Fact]
    public async Task InstrumentLibraryDownloadsIntoAppDataAndRecordsItsVersion()
    {
        OpenSettings();
        var viewModel = (SettingsPageViewModel)App.CurrentPage.BindingContext;
        var content = Environment.GetEnvironmentVariable("FPH_CONTENT_URL");
        try
        {
            // Nothing answers on loopback port 9, so the download reports false. The URL is
            // restored in finally so the second download reaches the backend.
            Environment.SetEnvironmentVariable("FPH_CONTENT_URL", "http://127.0.0.1:9/api");
            Assert.False(await viewModel.DownloadInstruments());
        }
        finally
        {
            Environment.SetEnvironmentVariable("FPH_CONTENT_URL", content);
        }

        // The second download returns true, marks the instruments as downloaded and saves the
        // backend's library version.
        Assert.True(await viewModel.DownloadInstruments());
        Assert.True(Settings.InstrumentsDownloaded);
        Assert.Equal((await new InstrumentLibrary(Settings).GetVersion()).Version, Settings.InstrumentsVersion);
        // Opening the C4 stream for every range mode and voice kind fails if a file is absent;
        // each stream is disposed at once.
        foreach (var mode in Enum.GetValues<RangeOptions>())
            foreach (var kind in Voice.VoiceKinds)
                using (AppResourceManager.GetNoteOggStream(Notes.C4, kind, PlaybackInstrument.Instruments, mode)) { }
        Assert.True(Directory.Exists(Path.Combine(FileSystem.AppDataDirectory, "Instruments", "Strings", "Violins1")));
    }

    [Fact]
    public void TempoSliderSetsThePlaybackBeat()
    {
        OpenSettings();
        // At 120 beats a minute one beat is 500 ms; the 450–800 ms window below leaves room for
        // timer and event delay.
        App.Set("Slider#1", "120");
        Assert.Equal(120, Settings.Tempo);
        OpenVoiceLeading();
        // With default human ranges, C major's first scale chord has 27 voicings; waiting for all
        // of them means "btnPut" places a generated voicing.
        Assert.True(launched.WaitFor(() => VoiceLeading.VoiceLeadingChords.Count == 27));
        App.Tap("btnPut");
        // The one chord sounds from ChordPlayed until Finished: one beat.
        var beat = new Stopwatch();
        // The stopwatch runs from the chord's ChordPlayed event until Finished, so it times the
        // sounding of the single chord.
        var finished = new ManualResetEventSlim();
        Audio.ChordsPlayer.ChordsPlayerEventHandler played = _ => beat.Start();
        EventHandler done = (_, _) => { beat.Stop(); finished.Set(); };
        FourPartHarmony.App.Player!.ChordPlayed += played;
        FourPartHarmony.App.Player!.Finished += done;
        try
        {
            App.Tap("btnPlay");
            // Finished must arrive within 5 s, or the measurement is not reached.
            Assert.True(finished.Wait(5000));
            Assert.InRange(beat.ElapsedMilliseconds, 450, 800);
        }
        finally
        {
            FourPartHarmony.App.Player!.ChordPlayed -= played;
            FourPartHarmony.App.Player!.Finished -= done;
            // Clears the staff and puts the tempo back to 60 even when an assertion fails.
            App.Run(VoiceLeading.ClearChords);
            App.Menu("Settings");
            App.Set("Slider#1", "60");
        }
    }

    [Fact]
    public void HideAndColorifyAreLockedAndTheVoicingListShowsAll()
    {
        // A setting left from a lapsed subscription changes nothing without VIP.
        OpenSettings();
        // Set straight on ISettings, because the Hide radio is locked without VIP.
        App.Run(() => Settings.ChordDisplayOptions = ChordDisplayOptions.Hide);
        OpenVoiceLeading();
        // All 27 voicings are listed and none is colorified, so the stored Hide has no effect.
        Assert.True(launched.WaitFor(() => VoiceLeading.VoiceLeadingChords.Count == 27 && !VoiceLeading.VoiceLeadingChords.Any(v => v.Colorify)));

        OpenSettings();
        // Reading the settings back shows Show again, and both locked radios throw when tapped.
        Assert.Equal(ChordDisplayOptions.Show, Settings.ChordDisplayOptions);
        Assert.True(((SettingsPageViewModel)App.CurrentPage.BindingContext).ChordsShow);
        Assert.Throws<InvalidOperationException>(() => App.Tap("radioHide"));
        Assert.Throws<InvalidOperationException>(() => App.Tap("radioColorify"));
    }

    [Fact]
    public void RuleSwitchesDriveTheErrorsListAndTheVipGroupIsLocked()
    {
        OpenSettings();
        OpenVoiceLeading();
        Assert.True(launched.WaitFor(() => VoiceLeading.VoiceLeadingChords.Count == 27));
        // The second voicing has a Spacing error once it is on the staff.
        App.Select("voicingsCollection", 1);
        App.Tap("btnPut");
        Assert.True(launched.WaitFor(() => VoiceLeading.Errors.Any(e => e.ErrorType == ErrorType.Spacing)));

        OpenSettings();
        App.Tap("Select rules to use");
        Assert.IsType<RulesSettingsPage>(App.CurrentPage);
        var rules = App.Items("CollectionView#1").Cast<HarmonyRuleOption>().ToList();
        var spacing = rules.FindIndex(r => r.ErrorType == ErrorType.Spacing);
        Assert.Equal("Spacing", rules[spacing].Title);
        // Turning the switch off saves at once, and the page's errors list drops Spacing in the
        // background.
        App.Tap($"CollectionView#1[{spacing}]/Switch#1");
        Assert.False(Settings.IsRuleOn(ErrorType.Spacing));
        Assert.True(launched.WaitFor(() => !VoiceLeading.Errors.Any(e => e.ErrorType == ErrorType.Spacing)));

        App.Tap($"CollectionView#1[{spacing}]/ImageButton#1");
        // The rule's info popup reads the title and On/Off state on the UI thread; it shows "Off"
        // after the switch.
        Assert.Equal(("Spacing", "Off"), App.Run(() => (((Label)App.Find("title")).Text, ((Controls.InfoPopupViewModel)App.CurrentPopup!.BindingContext).OnOff)));
        App.Tap("btnOk");
        var vip = rules.FindIndex(r => r.ErrorType == ErrorType.V7toI);
        // V7toI is a VIP rule: its switch throws and the rule stays off.
        Assert.Throws<InvalidOperationException>(() => App.Tap($"CollectionView#1[{vip}]/Switch#1"));
        Assert.False(Settings.IsRuleOn(ErrorType.V7toI));
        // The VIP link in the header of group index 5 opens the VIP dialog; "no" stays on the
        // page.
        App.Tap("CollectionView#1.group[5]/VIP");
        Assert.Equal("VIP", App.CurrentDialog?.Title);
        App.Answer("no");

        // Turns Spacing back on and clears the staff for later tests.
        App.Tap($"CollectionView#1[{spacing}]/Switch#1");
        Assert.True(Settings.IsRuleOn(ErrorType.Spacing));
        App.Run(VoiceLeading.ClearChords);
    }

    [Fact]
    public void StayAwakeKeepsTheScreenOnAndThemeAppliesAtOnce()
    {
        OpenSettings();
        // Checking the box sets DeviceDisplay's KeepScreenOn at once.
        App.Set("CheckBox#1", "true");
        Assert.True(DeviceDisplay.Current.KeepScreenOn);
        App.Set("Picker#1", "Green (Dark)");
        // The page background takes the theme's Surface colour, and a dark theme also switches
        // UserAppTheme to Dark.
        Assert.Equal(new GreenDark()["Surface"], App.CurrentPage.BackgroundColor);
        Assert.Equal(AppTheme.Dark, Application.Current!.UserAppTheme);
        App.Menu("Voice Leading");
        // The play button's icon colour on another page follows the theme too.
        Assert.Equal(new GreenDark()["OnPrimaryContainer"], App.Ui.Invoke(() => ((FontImageSource)((ImageButton)App.Find("btnPlay")).Source).Color));
        OpenSettings();

        App.Set("CheckBox#1", "false");
        Assert.False(DeviceDisplay.Current.KeepScreenOn);
        App.Set("Picker#1", "Violet");
        Assert.Equal(new Violet()["Surface"], App.CurrentPage.BackgroundColor);
    }

    [Fact]
    public void SettingsMadeOnThePagesAreReadBackFromTheStoredFile()
    {
        OpenSettings();
        App.Tap("radioStrings");
        App.Select("CollectionView#1[0]/Picker#2", 2);
        App.Set("Slider#1", "100");
        App.Set("CheckBox#1", "true");
        App.Set("Picker#1", "Blue");
        App.Tap("Select rules to use");
        App.Tap("CollectionView#1[0]/Switch#1");

        // A restart: settings read anew from the preferences file the platform keeps.
        var preferences = typeof(Preferences).GetFields(BindingFlags.NonPublic | BindingFlags.Static).First(f => f.FieldType == typeof(IPreferences));
        var live = preferences.GetValue(null);
        var setDefault = typeof(Preferences).GetMethod("SetDefault", BindingFlags.NonPublic | BindingFlags.Static)!;
        try
        {
            setDefault.Invoke(null, [new HostPreferences(Path.Combine(FileSystem.AppDataDirectory, "preferences.json"))]);
            var restarted = new Settings();
            restarted.ApplySettings();
            // A Settings built after the swap needs ApplySettings to load its values.
            Assert.Equal((RangeOptions.Strings, 100, true, "Blue"), (restarted.RangeOptions, restarted.Tempo, restarted.StayAwake, restarted.Theme));
            // Index 2 of the strings soprano list is F#6.
            Assert.Equal(Notes.Fs6, restarted.VoiceOptions[0].To);
            // The first rule of the first group was switched off on the rules page.
            Assert.False(restarted.HarmonyRules[0][0].On);
        }
        finally
        {
            setDefault.Invoke(null, [live]);
        }

        // Switches the rule back on and returns ranges, tempo, screen, theme and mode to their
        // defaults for later tests.
        App.Tap("CollectionView#1[0]/Switch#1");
        App.Back();
        App.Tap("Set default values");
        App.Set("Slider#1", "60");
        App.Set("CheckBox#1", "false");
        App.Set("Picker#1", "Violet");
        App.Tap("radioHuman");
    }
}
