/*
 * Drives the four-part voice-leading page. A key gives a set of scale chords, either from the
 * key's own mode or from a borrowed parallel mode. Picking a scale chord generates its four-voice
 * voicings, which are filtered or marked by a rule check according to the display settings. Put,
 * insert, delete and undo operations edit the grand-staff sequence, which is then rechecked for
 * errors. Property-change notifications chain these steps together, and static fields cache the
 * last voicing request and a generation counter so that an older background run cannot overwrite a
 * newer result. Files are loaded and saved, and playback goes through App.Player, whose events are
 * attached when playback starts and detached when it finishes.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Custom;
using Custom.DataClasses;
using Custom.DataClasses.Fph;
using Custom.Mappers;
using FourPartHarmony.Audio;
using FourPartHarmony.Controls;
using FphBase.DataClasses;
using FphBase.Interfaces;
using FphBase.Options;
using FphBase.Utilities;
using FphBase.ViewModel;
using Microsoft.Maui.Controls;
using MusicLib.Common;
using MusicLib.Dictionaries.Scales;
using MusicLib.Extensions;
using MusicLib.Theory;
using MusicLib.Theory.Chords;
using MusicLib.Theory.VoiceLeading;
using MusicLib.Theory.VoiceLeading.Rules;
using MusicLib.Utilities;
using System.ComponentModel;

namespace FourPartHarmony.ViewModel
{
    public partial class VoiceLeadingPageViewModel : ChordPropertiesPopupViewModel
    {
        #region Fields

        /// <summary>
        /// Scale of the key's own mode, picked from _parallelScales in RefreshKey. It is used
        /// whenever no borrowed scale is chosen. Like every field here it is static, so it is
        /// shared by all instances.
        /// </summary>
        private static Scale _baseScale;
        /// <summary>
        /// These three fields hold the key of the last voicing request. GenerateVoiceLeadingChords
        /// compares against them to skip repeats, and Settings_Changed sets _generatedChord to null
        /// to force a new run.
        /// </summary>
        private static Doubling _generatedDoubling;
        private static ScaleChord? _generatedChord;
        private static MusicLib.Theory.Chords.Inversion _generatedInversion;
        /// <summary>
        /// Incremented once per voicing run. A run publishes its list only if this value still
        /// equals the number it drew.
        /// </summary>
        private static int _generation;
        /// <summary>
        /// One scale per mode, all built on the current key's root. RefreshKey rebuilds it, and
        /// borrowed chords and loaded files are mapped through it.
        /// </summary>
        private static Dictionary<ScaleMode, Scale> _parallelScales;
        private static FontImageSource _playImageSource;
        /// <summary>
        /// True only while ScrollToError moves SelectedIndex, so that OnPropertyChanged keeps the
        /// error the user just picked.
        /// </summary>
        private static bool _preventErrorDeselect;
        private static FontImageSource _stopImageSource;
        private static FontImageSource _toStartImageSource;

        #endregion Fields

        #region Observables

        /// <summary>
        /// Results of checking the whole grand staff, replaced as a whole by RefreshErrors.
        /// </summary>
        [ObservableProperty]
        private List<CheckResultExtension> errors;

        /// <summary>
        /// An empty staff is a list holding one null entry, not an empty list, and the emptiness
        /// checks test for that form.
        /// </summary>
        [ObservableProperty]
        private List<VoiceLeadingChord> grandStaffChords;

        [ObservableProperty]
        private string keyText;

        [ObservableProperty]
        private string noteTenor;

        [ObservableProperty]
        private string noteAlto;

        [ObservableProperty]
        private string noteSoprano;

        [ObservableProperty]
        private string noteBass;

        [ObservableProperty]
        private ImageSource playBtnImage;

        [ObservableProperty]
        private List<ScaleChordElement> scaleChords;

        [ObservableProperty]
        private CheckResultExtension? selectedError;

        [ObservableProperty]
        private ScaleChordElement? selectedChord;

        [ObservableProperty]
        private int selectedIndex;

        /// <summary>
        /// Only the first chord in the item's Chords list is shown, placed or keyed on the piano.
        /// </summary>
        [ObservableProperty]
        private VoiceLeadingChordsItem? selectedVoiceLeading;

        /// <summary>
        /// The piano keys (chroma indexes) of the selected voicing's notes.
        /// </summary>
        [ObservableProperty]
        private List<int>? selectedVoicingKeys;

        [ObservableProperty]
        private bool sevenNo5Selected;

        [ObservableProperty]
        private ImageSource toStartBtnImage;

        /// <summary>
        /// Turned off while playback runs and back on when the player reports it has finished.
        /// </summary>
        [ObservableProperty]
        private bool toStartEnabled;

        [ObservableProperty]
        private List<VoiceLeadingChordsItem> voiceLeadingChords;

        #endregion Observables

        #region Constructors

        /// <summary>
        /// The image sources are built before they are assigned to the buttons. RefreshKey fills
        /// the scale and chord lists from the shared key selector before the settings handler is
        /// attached.
        /// </summary>
        public VoiceLeadingPageViewModel(ISettings settings) : base(settings)
        {
            NumberOfReplays = 0;
            var emptyChord = new List<VoiceLeadingChord>() { null };
            GrandStaffChords = emptyChord;
            SelectedIndex = 0;
            // The button glyphs take their color from the app's OnPrimaryContainer resource.
            Application.Current.Resources.TryGetValue("OnPrimaryContainer", out var color);
            _playImageSource = new FontImageSource { FontFamily = "Symbols", Glyph = "resume", Color = (Color)color };
            _toStartImageSource = new FontImageSource { FontFamily = "Symbols", Glyph = "first_page", Color = (Color)color };
            _stopImageSource = new FontImageSource { FontFamily = "Symbols", Glyph = "stop", Color = (Color)color };
            PlayBtnImage = _playImageSource;
            ToStartBtnImage = _toStartImageSource;
            toStartEnabled = true;
            RefreshKey();
            _settings.Changed += Settings_Changed;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Counts how many times playback has been started.
        /// </summary>
        public int NumberOfReplays { get; set; }

        /// <summary>
        /// The piano keys shown: every note the voices may take, from the bass's lowest to the
        /// soprano's highest.
        /// </summary>
        public InstrumentRange PianoRange => new(new(Voice.Bass.Range.Minimum, Voice.Bass.Range.Minimum, Voice.Soprano.Range.Maximum, Voice.Soprano.Range.Maximum));

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Returns the staff to the single-null empty form, drops the errors and moves the cursor
        /// back to the start.
        /// </summary>
        public void ClearChords()
        {
            var emptyChord = new List<VoiceLeadingChord>() { null };
            GrandStaffChords = emptyChord;
            Errors = new List<CheckResultExtension>();
            SelectedIndex = 0;
        }

        /// <summary>
        /// True only when the first entry is a real chord, since the empty form holds one null.
        /// </summary>
        public bool ContainChords()
        {
            return GrandStaffChords.Count >= 1 && GrandStaffChords[0] != null;
        }

        /// <summary>
        /// Cancelling the dialog, which leaves no selected file, changes nothing.
        /// </summary>
        [RelayCommand]
        public async Task OpenFile()
        {
            var popup = new FileDialog(false);
            await Application.Current.Windows[0].Page.ShowPopupAsync(popup);
            if (string.IsNullOrEmpty(popup.ViewModel.SelectedFile))
            {
                return;
            }
            var loadedFph = await FphFiles.LoadFile(popup.ViewModel.SelectedFile);
            // The undo buffer is cleared before the staff is replaced, so undo cannot reach chords
            // from the previous piece.
            ChordProcessor.ResetUndoBuffer();
            ClearChords();
            KeySelectorPopupViewModel.Instance.SelectedKey = loadedFph.Key;
            // The key is refreshed before mapping, because the mapper reads _parallelScales, and
            // that must already be built for the loaded key.
            RefreshKey();
            GrandStaffChords = FphFileMapper.GetVoiceLeadingChords(loadedFph, _parallelScales);
            await RefreshErrors();
        }

        /// <summary>
        /// Toggles playback. Starting attaches the player events, which Player_Finished detaches
        /// later, and plays on the thread pool from the current SelectedIndex. Stopping only
        /// restores the play glyph.
        /// </summary>
        public void Play()
        {
            if (IsGrandStaffEmpty())
            {
                return;
            }
            if (!App.Player.IsPlaying)
            {
                App.Player.Finished += Player_Finished;
                App.Player.ChordPlayed += Player_ChordPlayed;
                Task.Run(() => App.Player.Play(GrandStaffChords, SelectedIndex));
                PlayBtnImage = _stopImageSource;
                ToStartEnabled = false;
                ++NumberOfReplays;
            }
            else
            {
                App.Player.Stop();
                PlayBtnImage = _playImageSource;
            }
        }

        /// <summary>
        /// index is passed by ref because ApplyOperation may move the cursor. For example, a put
        /// can leave it on a different chord, and the new value is written back to SelectedIndex.
        /// The error recheck is started but not awaited.
        /// </summary>
        [RelayCommand]
        public void ProcessChord(Operation operation)
        {
            // Putting or inserting a chord needs a selected voicing. Delete and undo only need a
            // selected scale chord.
            var isOperationChangeChord = operation is not (Operation.Delete or Operation.Undo);
            if (!isOperationChangeChord && SelectedChord == null
                || isOperationChangeChord && SelectedVoiceLeading?.Chords?.Any() != true)
            {
                return;
            }
            // A clone of the voicing's first chord is placed on the staff, not the instance held
            // in VoiceLeadingChords.
            var newChord = isOperationChangeChord ? (VoiceLeadingChord)SelectedVoiceLeading.Chords[0].Clone() : null;
            var index = SelectedIndex;
            GrandStaffChords = ChordProcessor.ApplyOperation(GrandStaffChords, operation, ref index, newChord);
            SelectedIndex = index;
            RefreshErrors();
        }

        /// <summary>
        /// The key is read from the shared KeySelectorPopupViewModel instance. The mode comes from
        /// parsing the key's scale-type string, so that string must name a ScaleMode member or
        /// Enum.Parse throws. Scale chords are regenerated in the background without being awaited.
        /// </summary>
        public void RefreshKey()
        {
            SelectedKey = KeySelectorPopupViewModel.Instance.SelectedKey;
            _parallelScales = ParallelScales.GetParallelScales(SelectedKey.GetRoot());
            var baseMode = Enum.Parse<ScaleMode>(KeySelectorPopupViewModel.Instance.SelectedKey.GetScaleType());
            _baseScale = _parallelScales[baseMode];

            KeyText = SelectedKey.GetShort();
            // A key change resets the chord properties to a root-position triad with no secondary
            // chord and the plain root doubling.
            TriadSelected = true;
            SecondaryChordType = SecondaryChordType.None;
            Inversion = Inversion.None;
            Doubling = Doubling.Root;
            SetBorrowedScales(_baseScale);
            GenerateScaleChords();
        }

        /// <summary>
        /// Scale chords are rebuilt first, so that the voicings are generated for the refreshed
        /// SelectedChord.
        /// </summary>
        public async Task RegenerateChords()
        {
            await GenerateScaleChords();
            await GenerateVoiceLeadingChords();
        }

        [RelayCommand]
        public async Task SaveFile()
        {
            // The empty check happens before any dialog opens, so an empty piece never reaches the
            // save dialog.
            if (IsGrandStaffEmpty())
            {
                Alert.Show("Add some chords first");
                return;
            }
            var popup = new FileDialog(true);
            await Application.Current.Windows[0].Page.ShowPopupAsync(popup);
            if (string.IsNullOrEmpty(popup.ViewModel.SelectedFile))
            {
                return;
            }
            var fileToSave = new FphxFile(SelectedKey, GrandStaffChords);
            await FphFiles.SaveFile(fileToSave, popup.ViewModel.SelectedFile);
        }

        /// <summary>
        /// For a result that spans two chords, such as a progression between neighbours, the cursor
        /// goes to the second chord; otherwise it goes to the only one. FindIndex returns -1 when
        /// no staff entry matches.
        /// </summary>
        public void ScrollToError(CheckResult currentSelection)
        {
            _preventErrorDeselect = true;
            var chord = currentSelection.Chords.Count == 2 ? currentSelection.Chords[1] : currentSelection.Chords[0];
            SelectedIndex = GrandStaffChords.FindIndex(x => x == chord);
            _preventErrorDeselect = false;
        }

        /// <summary>
        /// Setting null first makes the property really change, so bindings reload the image with
        /// its new color even though the same object is assigned again.
        /// </summary>
        public void SetPlayButton()
        {
            SetPlayButtonColors();
            PlayBtnImage = null;
            PlayBtnImage = _playImageSource;
        }

        #endregion Public methods

        #region Overrides

        /// <summary>
        /// All reactions are skipped while a popup is open. Outside one, a new chord leads to new
        /// voicings, a new voicing sets the note labels and piano keys, and moving the cursor
        /// clears the error selection.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (Popup != null)
            {
                return;
            }
            if (e.PropertyName == nameof(SelectedChord) && SelectedChord != null)
            {
                // Not awaited. The generation counter settles overlapping runs.
                GenerateVoiceLeadingChords();
            }
            else if (e.PropertyName == nameof(SelectedVoiceLeading))
            {
                if (SelectedVoiceLeading == null || SelectedVoiceLeading.Chords.Count == 0)
                {
                    NoteBass = string.Empty;
                    NoteTenor = string.Empty;
                    NoteAlto = string.Empty;
                    NoteSoprano = string.Empty;
                    SelectedVoicingKeys = null;
                }
                else
                {
                    NoteBass = SelectedVoiceLeading.Chords[0].Bass.ToString();
                    NoteTenor = SelectedVoiceLeading.Chords[0].Tenor.ToString();
                    NoteAlto = SelectedVoiceLeading.Chords[0].Alto.ToString();
                    NoteSoprano = SelectedVoiceLeading.Chords[0].Soprano.ToString();
                    // The voice ranges may have changed since the keys were laid out.
                    OnPropertyChanged(nameof(PianoRange));
                    // Each note becomes its chroma index, which is the key lit on the piano.
                    SelectedVoicingKeys = SelectedVoiceLeading.Chords[0].Notes.Select(x => x.ChromaIndex).ToList();
                }
            }
            else if (e.PropertyName == nameof(SelectedIndex) && !_preventErrorDeselect)
            {
                // A cursor move made by the user or by playback clears the highlighted error; one
                // made by ScrollToError does not.
                SelectedError = null;
            }
            else if (e.PropertyName == nameof(SelectedError) && SelectedError != null)
            {
                ScrollToError(SelectedError);
            }
            else if (Popup == null && SelectedChord != null && e.PropertyName is
                    (nameof(TriadSelected)) or (nameof(SevenSelected)) or
                    (nameof(Inversion)) or (nameof(Doubling)) or (nameof(SecondaryChordType)))
            {
                // Regeneration only happens while a triad or a seventh chord is selected, and it
                // runs on the thread pool.
                if (TriadSelected || SevenSelected)
                {
                    Task.Run(async () => await RegenerateChords());
                }
            }
        }
        #endregion Overrides
        /// <summary>
        /// Recolors the shared glyph images in place from the current OnPrimaryContainer resource.
        /// </summary>
        private static void SetPlayButtonColors()
        {
            Application.Current.Resources.TryGetValue("OnPrimaryContainer", out var color);
            _playImageSource.Color = (Color)color;
            _toStartImageSource.Color = (Color)color;
            _stopImageSource.Color = (Color)color;
        }

        /// <summary>
        /// The position of the current selection is captured before the list is replaced, so the
        /// same slot is reselected. For example, if index 3 was chosen, ScaleChords[3] of the new
        /// list is selected, which requires the new list to have at least four entries.
        /// </summary>
        private Task GenerateScaleChords()
        {
            var selectedIndex = GetSelectedScaleChordIndex();
            return Task.Run(async () =>
            {
                ScaleChords = await ScaleChordsGenerator.GenerateScaleChords(BorrowedScale == ScaleMode.None ? _baseScale : _parallelScales[BorrowedScale], ChordProperties);
                SelectedChord = ScaleChords[selectedIndex];
            });
        }

        private Task GenerateVoiceLeadingChords()
        {
            // A request for the same chord, inversion and doubling as the last one leaves the
            // current voicings in place.
            if (SelectedChord.Chord == _generatedChord
                && Inversion == _generatedInversion
                && Doubling == _generatedDoubling)
            {
                return Task.CompletedTask;
            }
            // The cache key is recorded before generating, so a repeat request made meanwhile
            // is skipped; a run that a newer one has replaced leaves the voicings to it.
            _generatedChord = SelectedChord.Chord;
            _generatedInversion = Inversion;
            _generatedDoubling = Doubling;
            // Interlocked makes each concurrent run draw a distinct number.
            var generation = Interlocked.Increment(ref _generation);
            return Task.Run(async () =>
            {
                var stopWatch = Common.Diagnostics.AutoStopWatch.Start();
                var chords = MusicLib.Utilities.VoiceLeadingChordsGenerator.GenerateChords(SelectedChord.Chord, Doubling);
                var voiceLeadingChords = new List<VoiceLeadingChordsItem>();
                // Maps every ErrorType to whether its rule is switched on in the settings.
                var options = Enum.GetValues<ErrorType>().Select(x => new { x, value = _settings.IsRuleOn(x) })
                                      .ToDictionary(x => x.x, x => x.value);

                foreach (var item in chords)
                {
                    var newItem = new VoiceLeadingChordsItem
                    {
                        Key = SelectedKey,
                        Chords = new() { item },
                    };
                    // When display options are Show or the subscription is not valid, every
                    // voicing is listed without being checked.
                    if (_settings.ChordDisplayOptions != ChordDisplayOptions.Show && _settings.Subscription.IsValid)
                    {
                        var checkResult = await VoiceLeadingChecker.CheckAsync(new List<VoiceLeadingChord>() { item }, options).ConfigureAwait(false);
                        if (checkResult.Any(x => x.IsError))
                        {
                            // Only Colorify keeps faulty voicings, marked with Colorify. The
                            // other options drop them.
                            if (_settings.ChordDisplayOptions != ChordDisplayOptions.Colorify)
                            {
                                continue;
                            }
                            newItem.Colorify = true;
                        }
                    }
                    voiceLeadingChords.Add(newItem);
                }
                // A run that has been superseded exits here without touching the observable lists.
                if (generation != _generation)
                {
                    return;
                }
                VoiceLeadingChords = voiceLeadingChords;
                // The first voicing is selected automatically; an empty result clears the
                // selection, which blanks the note labels.
                SelectedVoiceLeading = VoiceLeadingChords.Any() ? VoiceLeadingChords[0] : null;
                Common.Diagnostics.AutoStopWatch.Stop(stopWatch, nameof(GenerateVoiceLeadingChords));
            });
        }

        /// <summary>
        /// Returns 0 when there is no list yet or when the selection is not in it, so that
        /// GenerateScaleChords always has a usable slot.
        /// </summary>
        private int GetSelectedScaleChordIndex()
        {
            var i = ScaleChords?.FindIndex(x => x == SelectedChord) ?? 0;
            return i != -1 ? i : 0;
        }

        private bool IsGrandStaffEmpty()
        {
            // Covers a null list, an empty list and the single-null empty form.
            return GrandStaffChords == null || !GrandStaffChords.Any() || GrandStaffChords[0] == null;
        }

        private void Player_ChordPlayed(ChordPlayedEventArgs e)
        {
            // Moves the cursor along with playback.
            SelectedIndex = e.ChordIndex;
        }

        private void Player_Finished(object sender, EventArgs e)
        {
            PlayBtnImage = _playImageSource;
            ToStartEnabled = true;
            // The handlers are removed so that the next Play, which attaches them again, does not
            // register them twice.
            App.Player.Finished -= Player_Finished;
            App.Player.ChordPlayed -= Player_ChordPlayed;
        }

        private Task RefreshErrors()
        {
            return Task.Run(async () =>
            {
                // Rule options are re-read on each run, so a changed setting applies at the next
                // check.
                var options = Enum.GetValues<ErrorType>().Select(x => new { x, value = _settings.IsRuleOn(x) })
                                      .ToDictionary(x => x.x, x => x.value);
                var result = await VoiceLeadingChecker.CheckAsync(GrandStaffChords, options).ConfigureAwait(false);
                Errors = result.ConvertAll(x => new CheckResultExtension(x));
            });
        }

        private void Settings_Changed(object sender, SettingsChangedEventArgs e)
        {
            // Setting ids are matched by substring. Rule ("ET") changes recheck errors, and
            // regenerate the voicings when those are checked against the rules. Voice and display
            // changes always regenerate them.
            if (e.SettingId.Contains("ET") || e.SettingId.Contains("Voice") || e.SettingId.Contains("ChordDisplayOptions"))
            {
                if (e.SettingId.Contains("Voice") || e.SettingId.Contains("ChordDisplayOptions")
                    || (_settings.ChordDisplayOptions != ChordDisplayOptions.Show && _settings.Subscription.IsValid))
                {
                    // Clearing the cached chord forces GenerateVoiceLeadingChords past its repeat
                    // check.
                    _generatedChord = null;
                    GenerateVoiceLeadingChords();
                }
                RefreshErrors();
            }
        }
    }
}
