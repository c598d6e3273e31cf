using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using FphBase.Interfaces;
using MusicLib.Dictionaries.Scales;
using MusicLib.Theory;
using MusicLib.Theory.Chords;
using MusicLib.Theory.VoiceLeading;

namespace FphBase.ViewModel;

/// <summary>
/// The properties of the chords to build (type, options, doubling, inversion, secondary function,
/// borrowed scale), shown by ChordPropertiesPopup. Choosing one option enables or disables the
/// others it conflicts with; the options (sus2, sus4, no5) and the borrowed scales are VIP-only.
/// </summary>
public partial class ChordPropertiesPopupViewModel : ObservableObject
{
    protected readonly ISettings _settings;

    /// <summary>
    /// The mode of the key's own scale, which cannot be borrowed from.
    /// </summary>
    private ScaleMode _baseMode;

    [ObservableProperty]
    private bool borrowedEnabled;

    [ObservableProperty]
    private bool borrowedMajorEnabled;

    [ObservableProperty]
    private bool borrowedMinorEnabled;

    [ObservableProperty]
    private ScaleMode borrowedScale;

    [ObservableProperty]
    private Doubling doubling;

    [ObservableProperty]
    private bool doublingFifthEnabled = true;

    [ObservableProperty]
    private bool doublingRootEnabled = true;

    [ObservableProperty]
    private bool doublingThirdEnabled = true;

    [ObservableProperty]
    private string doublingThirdText = "3rd";

    [ObservableProperty]
    private Inversion inversion;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsNotVip))]
    private bool isVip;

    [ObservableProperty]
    private bool no5Checked;

    [ObservableProperty]
    private bool no5Enabled;

    /// <summary>
    /// The popup showing this view model while it is open; the page clears it when the popup
    /// closes.
    /// </summary>
    [ObservableProperty]
    private Popup? popup;

    [ObservableProperty]
    private SecondaryChordType secondaryChordType;

    [ObservableProperty]
    private bool secondaryLeadingToneEnabled = true;

    [ObservableProperty]
    private Key selectedKey;

    [ObservableProperty]
    private bool sevenSelected;

    [ObservableProperty]
    private bool sus2Checked;

    [ObservableProperty]
    private bool sus2Enabled;

    [ObservableProperty]
    private bool sus4Checked;

    [ObservableProperty]
    private bool sus4Enabled;

    [ObservableProperty]
    private bool triadSelected = true;

    public ChordPropertiesPopupViewModel(ISettings settings)
    {
        _settings = settings;
        RefreshVip();
    }

    /// <summary>
    /// The chosen properties, packed for the chord generators.
    /// </summary>
    public ChordProperties ChordProperties => new()
    {
        Triad = TriadSelected,
        Seven = SevenSelected,
        Sus2 = Sus2Checked,
        Sus4 = Sus4Checked,
        No5 = No5Checked,
        Doubling = Doubling,
        Inversion = Inversion,
        Secondary = SecondaryChordType,
        BorrowedScale = BorrowedScale,
    };

    public bool IsNotVip => !IsVip;

    public string DoublingFifthText => "5th";

    public string DoublingRootText => "Root";

    /// <summary>
    /// Takes the key's own scale: nothing is borrowed, and its mode cannot be chosen to borrow
    /// from.
    /// </summary>
    public void SetBorrowedScales(Scale baseScale)
    {
        _baseMode = Enum.TryParse(baseScale.ScaleInfo.Name, out ScaleMode mode) ? mode : ScaleMode.None;
        BorrowedScale = ScaleMode.None;
        UpdateBorrowed();
    }

    partial void OnInversionChanged(Inversion value) => UpdateOptions();

    partial void OnNo5CheckedChanged(bool value) => UpdateOptions();

    /// <summary>
    /// Each time the popup opens, the VIP state is read again, since the subscription may have
    /// changed meanwhile.
    /// </summary>
    partial void OnPopupChanged(Popup? value)
    {
        if (value != null)
        {
            RefreshVip();
        }
    }

    partial void OnSecondaryChordTypeChanged(SecondaryChordType value) => UpdateOptions();

    partial void OnSevenSelectedChanged(bool value)
    {
        if (value)
        {
            TriadSelected = false;
        }
        UpdateOptions();
    }

    partial void OnSus2CheckedChanged(bool value) => UpdateOptions();

    partial void OnSus4CheckedChanged(bool value) => UpdateOptions();

    partial void OnTriadSelectedChanged(bool value)
    {
        if (value)
        {
            SevenSelected = false;
        }
        UpdateOptions();
    }

    /// <summary>
    /// Without a valid subscription the VIP options are switched off and locked.
    /// </summary>
    private void RefreshVip()
    {
        IsVip = _settings.Subscription.IsValid;

        if (!IsVip)
        {
            Sus2Checked = false;
            Sus4Checked = false;
            No5Checked = false;
            BorrowedScale = ScaleMode.None;
        }

        UpdateOptions();
        UpdateBorrowed();
    }

    private void UpdateBorrowed()
    {
        BorrowedEnabled = IsVip;
        BorrowedMajorEnabled = IsVip && _baseMode != ScaleMode.Major;
        BorrowedMinorEnabled = IsVip && _baseMode != ScaleMode.Minor;
    }

    private void UpdateOptions()
    {
        bool leadingTone = SecondaryChordType == SecondaryChordType.LeadingTone;

        // sus2 and sus4 both replace the third. A leading-tone chord is defined by its third and
        // diminished fifth, so it takes neither a suspension nor an omitted fifth.
        Sus2Enabled = IsVip && !Sus4Checked && !leadingTone;
        Sus4Enabled = IsVip && !Sus2Checked && !leadingTone;
        // The second inversion has the fifth in the bass.
        No5Enabled = IsVip && !leadingTone && Inversion != Inversion.Second;
        SecondaryLeadingToneEnabled = !Sus2Checked && !Sus4Checked && !No5Checked;

        // A seventh chord fills the four voices itself; without its fifth, the root or the third
        // is doubled. A missing fifth cannot be doubled.
        DoublingRootEnabled = !SevenSelected || No5Checked;
        DoublingThirdEnabled = !SevenSelected || No5Checked;
        DoublingFifthEnabled = !SevenSelected && !No5Checked;
        DoublingThirdText = Sus2Checked ? "2nd" : Sus4Checked ? "4th" : "3rd";

        if (Doubling == Doubling.Third && !DoublingThirdEnabled
            || Doubling == Doubling.Fifth && !DoublingFifthEnabled)
        {
            Doubling = Doubling.Root;
        }

        // The third inversion needs a seventh.
        if (Inversion == Inversion.Third && !SevenSelected)
        {
            Inversion = Inversion.None;
        }
    }
}
