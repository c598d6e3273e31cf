/*
 * Keeps the user's app settings in MAUI Preferences and exposes them through ISettings. Most
 * properties read Preferences on every get, and their setters write the value back and raise
 * Changed with the property name. Each harmony rule's On flag persists under "ET" plus its numeric
 * ErrorType. Voice ranges persist per RangeOptions mode and are pushed into the shared static
 * Voice ranges. ApplySettings must run after construction to load rule states and build
 * VoiceOptions; while it runs, _applyingSettings makes the change handlers ignore events caused by
 * its own assignments.
 */
using FphBase.DataClasses;
using FphBase.Interfaces;
using FphBase.Options;
using Microsoft.Maui.Storage;
using MusicLib.Common;
using MusicLib.Theory;
using MusicLib.Theory.VoiceLeading.Rules;
using MusicLib.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace FphBase.Utilities
{
    public class Settings : ISettings
    {
        /// <summary>
        /// True only inside ApplySettings; while it is set, Rule_Changed and Voice_Changed return
        /// early, so loading stored values neither writes them back nor raises Changed.
        /// </summary>
        private bool _applyingSettings;

        /// <summary>
        /// VoiceOptions stays null here; it is first built by RefreshVoiceOptions, reached through
        /// SetDefaultVoices, ApplySettings or the RangeOptions setter.
        /// </summary>
        public Settings()
        {
            Subscription = new SubscriptionOptions();

            HarmonyRules = [];

            HarmonyRules.Add(new HarmonyRuleOptionGroup("General", [
                new HarmonyRuleOption(ErrorType.VoiceCrossing),
                new HarmonyRuleOption(ErrorType.ParallelFifths),
                new HarmonyRuleOption(ErrorType.ParallelOctaves),
                new HarmonyRuleOption(ErrorType.VoiceOutOfRange),
                new HarmonyRuleOption(ErrorType.AugmentedInterval)
                ]));

            HarmonyRules.Add(new HarmonyRuleOptionGroup("Triads", [
                new HarmonyRuleOption(ErrorType.DoubleRoot),
                new HarmonyRuleOption(ErrorType.FirstInversionDoubling),
                new HarmonyRuleOption(ErrorType.FirstInversionDimDoubling),
                new HarmonyRuleOption(ErrorType.SecondInversionDoubling),
                new HarmonyRuleOption(ErrorType.LeadingToneDoubled),
                new HarmonyRuleOption(ErrorType.Spacing),
                new HarmonyRuleOption(ErrorType.TriadBassMove2),
                new HarmonyRuleOption(ErrorType.TriadBassMove36),
                new HarmonyRuleOption(ErrorType.TriadBassMove45),
                new HarmonyRuleOption(ErrorType.Consecutive1stInversionChords)
                ]));

            HarmonyRules.Add(new HarmonyRuleOptionGroup("Sevenths", [
                new HarmonyRuleOption(ErrorType.SeventhGeneral),
                new HarmonyRuleOption(ErrorType.ApproachSevenChord),
                new HarmonyRuleOption(ErrorType.SuccessiveRootPosition7th)
                ]));

            HarmonyRules.Add(new HarmonyRuleOptionGroup("Melody", [
                new HarmonyRuleOption(ErrorType.LargeLeaps),
                new HarmonyRuleOption(ErrorType.RepetitionOfTheBass)
                ]));

            HarmonyRules.Add(new HarmonyRuleOptionGroup("Secondary chords", [
                new HarmonyRuleOption(ErrorType.SecondarySeventh),
                new HarmonyRuleOption(ErrorType.SuccessiveSecondarySevents)
                ]));

            // Only this group is flagged VIP, so ApplySettings disables it without a valid
            // subscription; its two error types are the same ones listed in _vipErrorTypes, which
            // IsRuleOn checks separately.
            HarmonyRules.Add(new HarmonyRuleOptionGroup("Special rules", [
                new HarmonyRuleOption(ErrorType.V7toI),
                new HarmonyRuleOption(ErrorType.DimVII7)
                ],
                isVipGroup: true));

            // Subscrite change for all options
            foreach (HarmonyRuleOptionGroup ruleGroup in HarmonyRules)
            {
                // Every rule reports its toggles to Rule_Changed, which persists them.
                ruleGroup.Rules.ForEach((x) => x.Changed += Rule_Changed);
            }
        }

        public event EventHandler<SettingsChangedEventArgs>? Changed;

        public List<HarmonyRuleOptionGroup> HarmonyRules { get; }

        public ChordDisplayOptions ChordDisplayOptions
        {
            // Enums are stored as their int value; when no key is stored, the result is the enum
            // member numbered 0.
            get { return (ChordDisplayOptions)Preferences.Default.Get("ChordDisplayOptions", 0); }
            set
            {
                Preferences.Default.Set("ChordDisplayOptions", (int)value);
                Changed?.Invoke(value, new SettingsChangedEventArgs(nameof(ChordDisplayOptions)));
            }
        }

        public bool InstrumentsDownloaded
        {
            get { return Preferences.Default.Get("InstrumentsDownloaded", false); }
            set
            {
                Preferences.Default.Set("InstrumentsDownloaded", value);
                Changed?.Invoke(value, new SettingsChangedEventArgs(nameof(InstrumentsDownloaded)));
            }
        }

        public string? InstrumentsVersion
        {
            // Null when nothing has been stored yet.
            get { return Preferences.Default.Get("InstrumentsVersion", (string?)null); }
            set
            {
                Preferences.Default.Set("InstrumentsVersion", value!);
                Changed?.Invoke(value, new SettingsChangedEventArgs(nameof(InstrumentsVersion)));
            }
        }

        public PlaybackInstrument PlaybackInstrument
        {
            get { return (PlaybackInstrument)Preferences.Default.Get("PlaybackInstrument", 0); }
            set
            {
                Preferences.Default.Set("PlaybackInstrument", (int)value);
                Changed?.Invoke(value, new SettingsChangedEventArgs(nameof(PlaybackInstrument)));
            }
        }

        public RangeOptions RangeOptions
        {
            // Unlike the other enum settings, the default here is the member numbered 1, not 0.
            get { return (RangeOptions)Preferences.Default.Get("RangeOptions", 1); }
            set
            {
                // Order matters: the new mode is saved first, so every later step builds keys with
                // it. SetDefaultVoices resets Voice and rebuilds VoiceOptions for that mode, and
                // ApplyVoiceOptions loads the mode's saved ranges. Calling Voice_Changed with
                // EventArgs.Empty then writes each range back and pushes it into Voice without
                // raising a per-voice Changed.
                Preferences.Default.Set("RangeOptions", (int)value);
                SetDefaultVoices();
                ApplyVoiceOptions();
                VoiceOptions.ForEach((x) => Voice_Changed(x, EventArgs.Empty));
                Changed?.Invoke(value, new SettingsChangedEventArgs(nameof(RangeOptions)));
            }
        }

        public bool StayAwake
        {
            get { return Preferences.Default.Get("StayAwake", false); }
            set
            {
                Preferences.Default.Set("StayAwake", value);
                Changed?.Invoke(value, new SettingsChangedEventArgs(nameof(StayAwake)));
            }
        }

        /// <summary>
        /// Its IsValid gates both VIP rule groups and VIP rule types.
        /// </summary>
        public ISubscriptionOptions Subscription { get; private set; }

        public int Tempo
        {
            get { return Preferences.Default.Get("Tempo", 60); }
            set
            {
                Preferences.Default.Set("Tempo", value);
                Changed?.Invoke(value, new SettingsChangedEventArgs(nameof(Tempo)));
            }
        }

        public string Theme
        {
            get { return Preferences.Default.Get("Theme", "Violet"); }
            set
            {
                Preferences.Default.Set("Theme", value);
                Changed?.Invoke(value, new SettingsChangedEventArgs(nameof(Theme)));
            }
        }

        public List<VoiceOption> VoiceOptions { get; private set; }

        public bool WelcomeShowed
        {
            get { return Preferences.Default.Get("WelcomeShowed", false); }
            set
            {
                Preferences.Default.Set("WelcomeShowed", value);
                Changed?.Invoke(value, new SettingsChangedEventArgs(nameof(WelcomeShowed)));
            }
        }

        /// <summary>
        /// Rerunning this re-evaluates Subscription.IsValid for every group and rule and reloads
        /// all voice ranges.
        /// </summary>
        public void ApplySettings()
        {
            _applyingSettings = true;

            try
            {
                // Apply subscribtion restricions
                foreach (HarmonyRuleOptionGroup ruleGroup in HarmonyRules)
                {
                    // A group is enabled unless it is VIP-only and the subscription is not valid;
                    // each rule's On then comes from storage, forced off when IsRuleEnabled fails.
                    ruleGroup.Enabled = !ruleGroup.VipOnly || Subscription.IsValid;
                    ruleGroup.Rules.ForEach((x) => x.On = IsRuleOn(x.ErrorType));
                }

                // Voices
                SetDefaultVoices();
                MigrateVoiceOptions();
                ApplyVoiceOptions();
            }
            finally
            {
                // Reset in finally so a throwing step cannot leave the handlers muted for good.
                _applyingSettings = false;
            }
        }

        public bool IsRuleEnabled(ErrorType errorType)
        {
            // Uses the _vipErrorTypes array, not a group's VipOnly flag; error types outside that
            // array are always enabled.
            return !_vipErrorTypes.Contains(errorType) || Subscription.IsValid;
        }

        public bool IsRuleOn(ErrorType errorType)
        {
            if (!IsRuleEnabled(errorType))
            {
                return false;
            }

            // Rules default to on; a rule whose ErrorType value is 5 is stored under the key
            // "ET5".
            return Preferences.Default.Get("ET" + (int)errorType, true);
        }

        public void RefreshVoiceOptions()
        {
            // Old options are detached first so edits on discarded objects no longer reach
            // Voice_Changed; the null-conditional covers the first call, when the list does not
            // exist yet.
            VoiceOptions?.ForEach((x) => x.Changed -= Voice_Changed);

            var names = GetVoiceNames();

            // Built from the current static Voice ranges, so Voice must already hold the wanted
            // values. FromRange comes from NotesHelper.GetList between the range's Minimum and
            // SafeLow, and ToRange between SafeHigh and Maximum; the casts require each Range to
            // be an InstrumentRangeDefinition.
            VoiceOptions = [
                new VoiceOption()
                {
                    VoiceKind = VoiceKind.Soprano,
                    Name = names[VoiceKind.Soprano],
                    From = Voice.Soprano.Range.SafeLow,
                    To = Voice.Soprano.Range.SafeHigh,
                    FromRange = NotesHelper.GetList(((InstrumentRangeDefinition)Voice.Soprano.Range).Minimum, Voice.Soprano.Range.SafeLow),
                    ToRange = NotesHelper.GetList(Voice.Soprano.Range.SafeHigh, ((InstrumentRangeDefinition)Voice.Soprano.Range).Maximum),
                },
                new VoiceOption()
                {
                    VoiceKind = VoiceKind.Alto,
                    Name = names[VoiceKind.Alto],
                    From = Voice.Alto.Range.SafeLow,
                    To = Voice.Alto.Range.SafeHigh,
                    FromRange = NotesHelper.GetList(((InstrumentRangeDefinition)Voice.Alto.Range).Minimum, Voice.Alto.Range.SafeLow),
                    ToRange = NotesHelper.GetList(Voice.Alto.Range.SafeHigh, ((InstrumentRangeDefinition)Voice.Alto.Range).Maximum),
                },
                new VoiceOption()
                {
                    VoiceKind = VoiceKind.Tenor,
                    Name = names[VoiceKind.Tenor],
                    From = Voice.Tenor.Range.SafeLow,
                    To = Voice.Tenor.Range.SafeHigh,
                    FromRange = NotesHelper.GetList(((InstrumentRangeDefinition)Voice.Tenor.Range).Minimum, Voice.Tenor.Range.SafeLow),
                    ToRange = NotesHelper.GetList(Voice.Tenor.Range.SafeHigh, ((InstrumentRangeDefinition)Voice.Tenor.Range).Maximum),
                },
                new VoiceOption()
                {
                    VoiceKind = VoiceKind.Bass,
                    Name = names[VoiceKind.Bass],
                    From = Voice.Bass.Range.SafeLow,
                    To = Voice.Bass.Range.SafeHigh,
                    FromRange = NotesHelper.GetList(((InstrumentRangeDefinition)Voice.Bass.Range).Minimum, Voice.Bass.Range.SafeLow),
                    ToRange = NotesHelper.GetList(Voice.Bass.Range.SafeHigh, ((InstrumentRangeDefinition)Voice.Bass.Range).Maximum),
                }
            ];

            VoiceOptions.ForEach((x) => x.Changed += Voice_Changed);
            // The sender is null and the name is "Voice", since the whole list was replaced rather
            // than one voice.
            Changed?.Invoke(null, new SettingsChangedEventArgs("Voice"));
        }

        public void SetDefaultVoices()
        {
            // Any other RangeOptions value leaves Voice as it is, but the option list is still
            // rebuilt.
            if (RangeOptions == RangeOptions.Human)
            {
                Voice.SetHumanDefaults();
            }
            else if (RangeOptions == RangeOptions.Strings)
            {
                Voice.SetStringsDefaults();
            }
            else if (RangeOptions == RangeOptions.StringsWithBass)
            {
                Voice.SetStringsWithBassDefaults();
            }

            RefreshVoiceOptions();
        }

        /// <summary>
        /// Requires VoiceOptions to exist; keys combine mode and voice, such as "HumanSopranoL" and
        /// "HumanSopranoH" in the Human mode.
        /// </summary>
        public void SaveVoiceOptions()
        {
            foreach (VoiceOption opt in VoiceOptions)
            {
                Preferences.Default.Set($"{RangeOptions}{opt.VoiceKind}L", opt.From.ToString(true));
                Preferences.Default.Set($"{RangeOptions}{opt.VoiceKind}H", opt.To.ToString(true));
            }
        }

        private void ApplyVoiceOptions()
        {
            foreach (VoiceOption opt in VoiceOptions)
            {
                // A missing key falls back to that voice's default safe bound from
                // Voice.DefaultRanges.
                string fromStr = Preferences.Default.Get($"{RangeOptions}{opt.VoiceKind}L", Voice.DefaultRanges[opt.VoiceKind].SafeLow.ToString(true));
                string toStr = Preferences.Default.Get($"{RangeOptions}{opt.VoiceKind}H", Voice.DefaultRanges[opt.VoiceKind].SafeHigh.ToString(true));

                Note oldFrom = opt.From;
                Note oldTo = opt.To;

                opt.From = Note.FromString(fromStr);
                opt.To = Note.FromString(toStr);

                // If Voice.SetRange rejects a stored pair with ArgumentOutOfRangeException, the
                // values held before this call are restored, applied and written over the stored
                // ones, so the rejected pair is not read again.
                try
                {
                    Voice.SetRange(opt.VoiceKind, opt.From, opt.To);
                }
                catch (ArgumentOutOfRangeException)
                {
                    opt.From = oldFrom;
                    opt.To = oldTo;

                    Voice.SetRange(opt.VoiceKind, opt.From, opt.To);

                    Preferences.Default.Set($"{RangeOptions}{opt.VoiceKind}L", opt.From.ToString(true));
                    Preferences.Default.Set($"{RangeOptions}{opt.VoiceKind}H", opt.To.ToString(true));
                }
            }
        }

        private Dictionary<VoiceKind, string> GetVoiceNames()
        {
            // Any mode not matched here, Human included, uses the choir names.
            Dictionary<VoiceKind, string> names = RangeOptions switch
            {
                RangeOptions.Strings => _strings,
                RangeOptions.StringsWithBass => _stringsWithBass,
                _ => _human,
            };

            return names;
        }

        private void MigrateVoiceOptions()
        {
            // Older storage used unprefixed keys such as "SopranoL"; only the soprano low key is
            // checked, as the marker that any legacy keys exist.
            string? oldSopranoFrom = Preferences.Default.Get<string?>($"{VoiceKind.Soprano}L", null);

            if (oldSopranoFrom == null)
            {
                return;
            }

            foreach (VoiceOption opt in VoiceOptions)
            {
                // A voice missing its own legacy key gets the default safe bound instead.
                string fromStr = Preferences.Default.Get($"{opt.VoiceKind}L", Voice.DefaultRanges[opt.VoiceKind].SafeLow.ToString(true));
                string toStr = Preferences.Default.Get($"{opt.VoiceKind}H", Voice.DefaultRanges[opt.VoiceKind].SafeHigh.ToString(true));

                Preferences.Default.Set($"{RangeOptions}{opt.VoiceKind}L", fromStr);
                Preferences.Default.Set($"{RangeOptions}{opt.VoiceKind}H", toStr);

                // Removing the legacy keys makes the marker check fail next time, so the copy
                // happens once, into whichever mode is current at that moment.
                Preferences.Default.Remove($"{opt.VoiceKind}L");
                Preferences.Default.Remove($"{opt.VoiceKind}H");
            }
        }

        void Rule_Changed(object? sender, EventArgs e)
        {
            if (_applyingSettings)
            {
                return;
            }

            // The sender must be a HarmonyRuleOption, or the cast throws.
            HarmonyRuleOption item = (HarmonyRuleOption)sender!;

            string key ="ET" + (int)item.ErrorType;
            Preferences.Default.Set(key, item.On);

            // Raised with the ErrorType as sender and the name "ETS" instead of a property name.
            Changed?.Invoke(item.ErrorType, new SettingsChangedEventArgs("ETS"));
        }

        private void Voice_Changed(object? sender, EventArgs e)
        {
            if (_applyingSettings)
            {
                return;
            }

            VoiceOption option = (VoiceOption)sender!;

            Preferences.Default.Set($"{RangeOptions}{option.VoiceKind}L", option.From.ToString(true));
            Preferences.Default.Set($"{RangeOptions}{option.VoiceKind}H", option.To.ToString(true));

            Voice voice = Voice.Get(option.VoiceKind);
            // The safe bounds are set directly instead of through Voice.SetRange, bypassing the
            // ArgumentOutOfRangeException path handled in ApplyVoiceOptions.
            voice.Range.SafeLow = option.From;
            voice.Range.SafeHigh = option.To;

            // Changed is raised only when e is null; the RangeOptions setter passes
            // EventArgs.Empty, so it gets no per-voice events and raises its own Changed instead.
            if (e == null)
            {
                Changed?.Invoke(option.VoiceKind, new SettingsChangedEventArgs("Voice"));
            }
        }
        /// <summary>
        /// Voice display names for each mode, chosen by GetVoiceNames.
        /// </summary>
        static readonly Dictionary<VoiceKind, string> _human = new Dictionary<VoiceKind, string>
        {
            { VoiceKind.Soprano, "Soprano" },
            { VoiceKind.Alto, "Alto" },
            { VoiceKind.Tenor, "Tenor" },
            { VoiceKind.Bass, "Bass" }
        };
        static readonly Dictionary<VoiceKind, string> _strings = new Dictionary<VoiceKind, string>
        {
            { VoiceKind.Soprano, "Violins 1" },
            { VoiceKind.Alto, "Violins 2" },
            { VoiceKind.Tenor, "Violas" },
            { VoiceKind.Bass, "Cellos" }
        };
        static readonly Dictionary<VoiceKind, string> _stringsWithBass = new Dictionary<VoiceKind, string>
        {
            { VoiceKind.Soprano, "Violins" },
            { VoiceKind.Alto, "Violas" },
            { VoiceKind.Tenor, "Cellos" },
            { VoiceKind.Bass, "Basses" }
        };

        /// <summary>
        /// Error types that need a valid subscription; IsRuleEnabled checks membership here.
        /// </summary>
        static readonly ErrorType[] _vipErrorTypes = [ ErrorType.V7toI, ErrorType.DimVII7 ];
    }
}
