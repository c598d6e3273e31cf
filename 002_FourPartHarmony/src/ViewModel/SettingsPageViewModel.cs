/*
 * Keeps the settings page's bindable properties and the shared settings store in step. The
 * constructor copies stored values into the generated observable properties while `_initialized`
 * is false, so those first assignments are not written back. After construction,
 * `OnPropertyChanged` is the single path from the UI to the store: it matches the changed
 * property's name and writes the matching setting, sometimes with a side effect such as applying a
 * theme or keeping the screen on. `SetVip` pushes subscription-dependent defaults into the store
 * and mirrors them as radio-style boolean pairs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using FourPartHarmony.Utilities;
using FphBase.Interfaces;
using FphBase.Options;
using System.ComponentModel;
using VoiceOption = FphBase.Options.VoiceOption;

namespace FourPartHarmony.ViewModel;

public partial class SettingsPageViewModel : ObservableObject
{
    /// <summary>
    /// Set only as the constructor's last step; until then `OnPropertyChanged` ignores changes, so
    /// loading values does not save them back.
    /// </summary>
    readonly bool _initialized;
    readonly IInstrumentLibrary _instrumentLibrary;
    readonly ISettings _settings;

    [ObservableProperty]
    bool chordsColorify;

    [ObservableProperty]
    bool chordsHide;

    [ObservableProperty]
    bool chordsShow;

    [ObservableProperty]
    bool isNotVip;

    [ObservableProperty]
    bool isVip;

    [ObservableProperty]
    bool playInstruments;

    [ObservableProperty]
    bool playPiano;

    [ObservableProperty]
    int selectedTempo;

    [ObservableProperty]
    string selectedTheme;

    [ObservableProperty]
    bool stayAwake;

    [ObservableProperty]
    List<string> themes;

    [ObservableProperty]
    RangeOptions rangeOption;

    [ObservableProperty]
    List<VoiceOption> voices;

    public SettingsPageViewModel(ISettings settings, IInstrumentLibrary instrumentLibrary)
    {
        _settings = settings;
        _instrumentLibrary = instrumentLibrary;
        // Assigns the backing field, so no change notification is raised for the voice list here.
        voices = _settings.VoiceOptions;
        SelectedTempo = _settings.Tempo;
        RangeOption = _settings.RangeOptions;
        Themes = FphBase.Options.UIThemes.Available;
        SelectedTheme = _settings.Theme;
        StayAwake = _settings.StayAwake;
        SetVip();
        _initialized = true;
    }

    public Task<bool> DownloadInstruments()
    {
        // Passes the library's task straight through; its bool result is whatever the library
        // reports.
        return _instrumentLibrary.DownloadInstruments();
    }

    [RelayCommand]
    public void SetDefaults()
    {
        // Resets, saves, then re-reads the list through the property so bindings can be notified.
        _settings.SetDefaultVoices();
        _settings.SaveVoiceOptions();
        Voices = _settings.VoiceOptions;
    }

    public void SetVip()
    {
        IsVip = _settings.Subscription.IsValid;
        IsNotVip = !IsVip;

        // Without a valid subscription, chords are forced to Show and playback to Piano in the
        // store before the booleans are derived.
        if (IsNotVip)
        {
            _settings.ChordDisplayOptions = ChordDisplayOptions.Show;
            _settings.PlaybackInstrument = PlaybackInstrument.Piano;
        }

        // Exactly one of each boolean group can be true, since each compares against a single
        // stored value.
        ChordsShow = _settings.ChordDisplayOptions == ChordDisplayOptions.Show;
        ChordsHide = _settings.ChordDisplayOptions == ChordDisplayOptions.Hide;
        ChordsColorify = _settings.ChordDisplayOptions == ChordDisplayOptions.Colorify;
        PlayPiano = _settings.PlaybackInstrument == PlaybackInstrument.Piano;
        PlayInstruments = _settings.PlaybackInstrument == PlaybackInstrument.Instruments;
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        if (!_initialized)
        {
            return;
        }

        if (e.PropertyName == nameof(SelectedTempo))
        {
            _settings.Tempo = SelectedTempo;
        }
        else if (e.PropertyName == nameof(RangeOption))
        {
            _settings.RangeOptions = RangeOption;
            // Re-reads the voice list after storing the range, so the page shows the voices the
            // store holds for the new range.
            Voices = _settings.VoiceOptions;
        }
        else if (e.PropertyName == nameof(ChordsShow)
            || e.PropertyName == nameof(ChordsHide)
            || e.PropertyName == nameof(ChordsColorify))
        {
            // The first true flag wins in the order Show, Hide, Colorify; if all are false, for
            // example mid-switch, the stored option is left unchanged.
            if (ChordsShow)
            {
                _settings.ChordDisplayOptions = ChordDisplayOptions.Show;
            }
            else if (ChordsHide)
            {
                _settings.ChordDisplayOptions = ChordDisplayOptions.Hide;
            }
            else if (ChordsColorify)
            {
                _settings.ChordDisplayOptions = ChordDisplayOptions.Colorify;
            }
        }
        else if (e.PropertyName == nameof(PlayPiano)
            || e.PropertyName == nameof(PlayInstruments))
        {
            // Any state with `PlayPiano` false stores Instruments, whatever `PlayInstruments`
            // holds.
            if (PlayPiano)
            {
                _settings.PlaybackInstrument = PlaybackInstrument.Piano;
            }
            else
            {
                _settings.PlaybackInstrument = PlaybackInstrument.Instruments;
            }
        }
        else if (e.PropertyName == nameof(SelectedTheme))
        {
            _settings.Theme = SelectedTheme;
            // Applies the theme right away as well as saving it.
            UIThemeUtils.ApplyTheme(SelectedTheme);
        }
        else if (e.PropertyName == nameof(StayAwake))
        {
            _settings.StayAwake = StayAwake;
            // Changes the device display's keep-screen-on flag right away, alongside the saved
            // setting.
            Microsoft.Maui.Devices.DeviceDisplay.Current.KeepScreenOn = StayAwake;
        }
    }
}
