using System.Globalization;
using System.Text.RegularExpressions;
using FourPartHarmony.Controls;
using FourPartHarmony.ViewModel;
using FphBase.Interfaces;
using FphBase.Options;
using FphBase.Utilities;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using MusicLib.Theory;
using MusicLib.Theory.VoiceLeading.Rules;
using MusicLib.Utilities;

namespace FourPartHarmony.Tests;

/// <summary>The Voice Leading page's jobs (key, scale chord and its properties, voicings, progression, errors),
/// driven in the launched app as a user would.</summary>
[Collection("App")]
public class VoiceLeadingJobTests(LaunchedApp launched)
{
    HeadlessApp App => launched.App;
    VoiceLeadingPageViewModel Vm => App.Services.GetRequiredService<VoiceLeadingPageViewModel>();
    ISettings Settings => App.Services.GetRequiredService<ISettings>();

    /// <summary>The page in C major with an empty staff, no undo history and the tonic triad's voicings.</summary>
    void Start()
    {
        launched.ResetVoiceLeading();
        // The key's chords are rebuilt in the background: select the tonic once they stand.
        Assert.True(launched.WaitFor(() => Names() == "CM Dm Em FM GM Am B°"), Names());
        for (var i = 0; i < 3 && !Shows("CM"); i++)
        {
            App.Select("scaleChordsCollection", 0);
            launched.WaitFor(() => Shows("CM"));
        }
        // Rebuilds the key change started may still end: wait until the voicing list stands.
        Assert.True(launched.WaitFor(() => { var list = Vm.VoiceLeadingChords; Thread.Sleep(300); return list == Vm.VoiceLeadingChords; }));
        Assert.True(Shows("CM"), $"{Vm.SelectedChord?.ChordName} {Vm.VoiceLeadingChords?.FirstOrDefault()?.Chords[0].ScaleChord.Chord} {Names()} {App.CurrentPage} {App.CurrentPopup}");
    }

    /// <summary>The chord is selected and the voicings listed are its own.</summary>
    bool Shows(string chord) => Vm.SelectedChord?.ChordName == chord
        && Vm.VoiceLeadingChords is [var first, ..] && first.Chords[0].ScaleChord == Vm.SelectedChord.Chord;

    void Tile(int index, string chord)
    {
        App.Tap($"scaleChordsCollection[{index}]");
        Assert.True(launched.WaitFor(() => Shows(chord)), chord);
    }

    string Names() => string.Join(" ", Vm.ScaleChords.Select(c => c.ChordName));

    static string Note(MusicLib.Theory.Chords.ChordNote note) => note.ToString()[..^1];

    static string Voices(VoiceLeadingChord chord) => string.Join(" ", chord.Notes);

    /// <summary>Opens the key selector, taps the key's label on the drawn circle of fifths and confirms.</summary>
    void ChooseKey(string label)
    {
        App.Tap("KeySelector");
        Assert.IsType<KeySelectorPopup>(App.CurrentPopup);
        var at = Regex.Match(App.Draw("circle").First(l => l.StartsWith($"DrawString(\"{label}\",")), @", ([\d.]+), ([\d.]+),");
        App.Tap("circle", new Point(double.Parse(at.Groups[1].Value, CultureInfo.InvariantCulture) + 4, double.Parse(at.Groups[2].Value, CultureInfo.InvariantCulture) - 4));
        App.Tap("btnOk");
        Assert.Null(App.CurrentPopup);
    }

    [Fact]
    public void ChosenKeyRebuildsTheScaleChords()
    {
        Start();
        try
        {
            ChooseKey("Am");
            Assert.Equal("Am", Vm.KeyText);
            Assert.True(launched.WaitFor(() => Names() == "Am B° CM Dm Em FM GM" && Shows("Am")), Names());
            Assert.Equal("i ii° ♭III iv v ♭VI ♭VII", string.Join(" ", Vm.ScaleChords.Select(c => c.Chord.RomanNumeral.Numeral + c.Chord.RomanNumeral.Index)));

            ChooseKey("Eb");
            Assert.Equal("Eb", Vm.KeyText);
            Assert.True(launched.WaitFor(() => Names() == "EbM Fm Gm AbM BbM Cm D°" && Shows("EbM")), Names());
            Assert.Equal("I ii iii IV V vi vii°", string.Join(" ", Vm.ScaleChords.Select(c => c.Chord.RomanNumeral.Numeral + c.Chord.RomanNumeral.Index)));
        }
        finally { Start(); }
    }

    [Fact]
    public void ScaleChordAndItsPropertiesRegenerateTheVoicings()
    {
        Start();
        try
        {
            Tile(4, "GM");
            App.Tap("radio7");
            Assert.True(launched.WaitFor(() => Names() == "CM7 Dm7 Em7 FM7 G7 Am7 Bø7" && Shows("G7")), Names());
            App.Tap("radioThirdInv");
            Assert.True(launched.WaitFor(() => Vm.VoiceLeadingChords.All(v => Note(v.Chords[0].Bass) == "F")));
            // The third inversion is for sevenths only: back to a triad, it is left and locked.
            App.Tap("radioTriad");
            Assert.Throws<InvalidOperationException>(() => App.Tap("radioThirdInv"));
            App.Tap("radioFirstInv");
            App.Tap("radioThird");
            Assert.True(launched.WaitFor(() => Shows("GM") && Vm.VoiceLeadingChords.All(v =>
                Note(v.Chords[0].Bass) == "B" && v.Chords[0].Notes.Count(n => Note(n) == "B") == 2)));
            App.Tap("radioSecondaryDomimant");
            Assert.True(launched.WaitFor(() => Shows("DM") && Note(Vm.VoiceLeadingChords[0].Chords[0].Bass) == "F#"), Names());

            // The popup's choices wait until it is closed, then the voicings are made anew.
            App.Tap("chordProperties");
            Assert.IsType<ChordPropertiesPopup>(App.CurrentPopup);
            App.Tap("radioSecondarySubdominant");
            Assert.Equal("DM", Vm.ScaleChords[4].ChordName);
            App.Tap("btnClose");
            Assert.True(launched.WaitFor(() => Shows("CM") && Note(Vm.VoiceLeadingChords[0].Chords[0].Bass) == "E"), Names());

            // Without a subscription the VIP options stay locked (their VIP label's offer: VipAndShellJobTests).
            App.Tap("chordProperties");
            foreach (var option in new[] { "checkSus2", "checkSus4", "checkNo5", "radioBorrowMinor", "radioBorrowDorian" })
                Assert.Throws<InvalidOperationException>(() => App.Tap(option));
        }
        finally { Start(); }
    }

    [Fact]
    public void VoicingsAreListedAndTheChosenOneFillsTheVoiceLabels()
    {
        Start();
        // Show lists every voicing, none marked; a chosen one puts its notes in the voices' labels.
        var shown = Vm.VoiceLeadingChords.Select(v => v.Chords[0]).ToList();
        Assert.DoesNotContain(Vm.VoiceLeadingChords, v => v.Colorify);
        App.Tap("voicingsCollection[3]");
        Assert.Same(Vm.VoiceLeadingChords[3], Vm.SelectedVoiceLeading);
        Assert.Equal(new[] { shown[3].Soprano, shown[3].Alto, shown[3].Tenor, shown[3].Bass }.Select(n => n.ToString()),
            new[] { "lblNoteSoprano", "lblNoteAlto", "lblNoteTenor", "lblNoteBass" }.Select(n => ((Label)App.Find(n)).Text));
    }

    string Staff() => string.Join(" ", Vm.GrandStaffChords.Select(c => c?.RomanNumeral.Numeral ?? "-")) + " @" + Vm.SelectedIndex;

    [Fact]
    public void PutInsertDeleteAndUndoEditTheProgression()
    {
        Start();
        App.Tap("btnPut");
        Assert.Equal("I @0", Staff());
        Tile(4, "GM");
        App.Tap("btnInsertAfter");
        Assert.Equal("I V @1", Staff());
        Tile(3, "FM");
        App.Tap("btnInsertBefore");
        Assert.Equal("I IV V @1", Staff());
        Tile(5, "Am");
        App.Tap("btnPut");
        Assert.Equal("I vi V @1", Staff());
        App.Tap("btnDelete");
        Assert.Equal("I V @1", Staff());
        foreach (var before in new[] { "I vi V @1", "I IV V @1", "I V @1" })
        {
            App.Tap("btnUndo");
            Assert.Equal(before, Staff());
        }
        App.Tap("btnDelete");
        App.Tap("btnDelete");
        Assert.Equal("- @0", Staff());
        App.Tap("btnUndo");
        Assert.Equal("I @0", Staff());
        App.Tap("btnUndo");
        Assert.Equal("I V @1", Staff());
        Start();
    }

    [Fact]
    public void ErrorsListShowsTheViolationsSelectsTheirChordAndSwitchesTheirRule()
    {
        Start();
        try
        {
            App.Select("voicingsCollection", 1);
            App.Tap("btnPut");
            Tile(4, "GM");
            App.Select("voicingsCollection", 3);
            App.Tap("btnInsertAfter");
            Assert.True(launched.WaitFor(() => Vm.Errors.Count == 3));
            Assert.Equal([ErrorType.Spacing, ErrorType.Spacing, ErrorType.TriadBassMove45], Vm.Errors.Select(e => e.ErrorType).Order());
            var tree = App.Tree();
            foreach (var type in new[] { ErrorType.Spacing, ErrorType.TriadBassMove45 })
                Assert.Contains($"color={VoiceLeadingOptions.ErrorsColors[type].ToArgbHex()} \"{DynamicResources.GetErrorInfo(type)!.ShortDescription}\"", tree);

            // A violation between two chords selects the second; one in a chord selects that chord.
            var move = Vm.Errors.FindIndex(e => e.ErrorType == ErrorType.TriadBassMove45);
            var spacing = Vm.Errors.FindIndex(e => e.ErrorType == ErrorType.Spacing && e.Chords[0] == Vm.GrandStaffChords[0]);
            App.Select("errorsCollection", spacing);
            Assert.Equal(0, Vm.SelectedIndex);
            App.Select("errorsCollection", move);
            Assert.Equal(1, Vm.SelectedIndex);

            // Its help tells the rule and switches it off and on; the list follows.
            App.Tap($"errorsCollection[{spacing}]/ImageButton#1");
            Assert.IsType<InfoPopup>(App.CurrentPopup);
            var info = DynamicResources.GetErrorInfo(ErrorType.Spacing)!;
            Assert.Equal([info.Title, info.Description], new[] { "title", "description" }.Select(n => ((Label)App.Find(n)).Text));
            App.Tap("Switch#1");
            Assert.False(Settings.IsRuleOn(ErrorType.Spacing));
            Assert.True(launched.WaitFor(() => Vm.Errors.Select(e => e.ErrorType).SequenceEqual([ErrorType.TriadBassMove45])));
            App.Tap("Switch#1");
            Assert.True(launched.WaitFor(() => Vm.Errors.Count == 3));
            App.Tap("btnOk");
            Assert.Null(App.CurrentPopup);
        }
        finally
        {
            Settings.HarmonyRules.SelectMany(g => g.Rules).First(r => r.ErrorType == ErrorType.Spacing).On = true;
            Start();
        }
    }
}
