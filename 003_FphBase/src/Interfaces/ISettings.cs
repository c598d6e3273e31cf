/*
 * Declares the shared application settings: display, range, playback, tempo, theme, instrument
 * download state, subscription, harmony rules and voice options. Implementations raise Changed
 * with a SettingsChangedEventArgs carrying the changed setting's id. The methods let callers check
 * harmony rules by ErrorType, apply the settings, and reset, save or refresh the voice options.
 */
using FphBase.DataClasses;
using FphBase.Options;
using MusicLib.Theory;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FphBase.Interfaces
{
    public interface ISettings
    {
        event EventHandler<SettingsChangedEventArgs> Changed;

        List<HarmonyRuleOptionGroup> HarmonyRules { get; }
        ChordDisplayOptions ChordDisplayOptions { get; set; }
        bool InstrumentsDownloaded { get; set; }
        string InstrumentsVersion { get; set; }
        PlaybackInstrument PlaybackInstrument { get; set; }
        RangeOptions RangeOptions { get; set; }
        bool StayAwake { get; set; }
        ISubscriptionOptions Subscription { get; }
        int Tempo { get; set; }
        string Theme { get; set; }
        List<VoiceOption> VoiceOptions { get; }
        bool WelcomeShowed { get; set; }

        void ApplySettings();
        bool IsRuleEnabled(ErrorType errorType);
        bool IsRuleOn(ErrorType errorType);
        void RefreshVoiceOptions();
        void SaveVoiceOptions();
        void SetDefaultVoices();
    }
}
