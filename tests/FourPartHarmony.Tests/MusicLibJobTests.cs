/*
 * Runs MusicLib's voice-leading pipeline directly, without the app: scale chords are spelled as
 * strings and compared, generated four-voice voicings are checked for notes, order and range, and
 * progressions go through the checker with every rule on. Voicing picks one generated voicing by
 * its space-joined note names, so each test writes a voicing exactly as expected, bass first.
 * Errors turns the checker's results into "Type@index:voice-voice" strings. Tests that build
 * voicings call Voice.SetHumanDefaults first, because voice ranges are process-wide and other
 * tests change them.
 */
using MusicLib.Common;
using MusicLib.Extensions;
using MusicLib.Theory;
using MusicLib.Theory.Chords;
using MusicLib.Theory.VoiceLeading;
using MusicLib.Theory.VoiceLeading.Rules;
using MusicLib.Utilities;

namespace FourPartHarmony.Tests;

/// <summary>Voice ranges are process-wide, so MusicLib tests run apart from the app's.</summary>
[CollectionDefinition(nameof(MusicLibJobTests), DisableParallelization = true)]
public class MusicLibCollection { }

/// <summary>The voice-leading jobs through MusicLib's own code: scale chords, voicings, checks.</summary>
[Collection(nameof(MusicLibJobTests))]
public class MusicLibJobTests
{
    /// <summary>
    /// Every ErrorType is mapped to true, so the checker runs all rules whatever the app's saved
    /// rule switches say.
    /// </summary>
    static readonly Dictionary<ErrorType, bool> AllRules = Enum.GetValues<ErrorType>().ToDictionary(x => x, _ => true);

    /// <summary>The generated voicing of the chord spelled as given, bass first.</summary>
    internal static VoiceLeadingChord Voicing(ScaleChord chord, string notes, Doubling doubling = Doubling.Root) =>
        VoiceLeadingChordsGenerator.GenerateChords(chord, doubling).Single(x => string.Join(" ", x.Notes) == notes);

    /// <summary>
    /// Builds the secondary numeral and a slash when there is one, then the numeral and its
    /// indices, e.g. "V/iv7" or "V65" in the assertions below.
    /// </summary>
    internal static string Numeral(RomanNumeral r) =>
        (r.SecondaryNumeral is null ? "" : r.SecondaryNumeral + "/") + r.Numeral + r.Index + r.UpperIndex + r.BottomIndex;

    /// <summary>
    /// Each result gives one string per voice pair it names. The index is where the result's first
    /// chord sits in the arguments, so "ParallelFifths@0:Bass-Tenor" is a fault between the first
    /// and second chords.
    /// </summary>
    static async Task<List<string>> Errors(params VoiceLeadingChord[] chords) =>
        (await VoiceLeadingChecker.CheckAsync([.. chords], AllRules))
            .SelectMany(r => r.Voices.Select(v => $"{r.ErrorType}@{Array.IndexOf(chords, r.Chords[0])}:{v.Item1}-{v.Item2}")).ToList();

    [Fact]
    public async Task Check_finds_parallels_and_passes_a_clean_progression_in_major_and_minor()
    {
        // The voicings below (soprano up to C5, bass down to F2) are looked up in the human
        // default ranges, whatever an earlier test set.
        Voice.SetHumanDefaults();
        var c = new Scale(Key.CMaj).Triads;
        Assert.Empty(await Errors(Voicing(c[0], "C3 G3 E4 C5"), Voicing(c[3], "F2 A3 F4 C5"),
            Voicing(c[4], "G2 G3 D4 B4"), Voicing(c[0], "C3 G3 E4 C5")));
        // Moving the same shape up a step, C3-G3 to D3-A3 gives parallel fifths and C3/C5 to D3/D5
        // gives parallel octaves; a "Bass-Bass" pair marks a rule reported against one voice.
        Assert.Equal(["ParallelFifths@0:Bass-Tenor", "ParallelOctaves@0:Bass-Soprano", "TriadBassMove2@0:Bass-Bass"],
            await Errors(Voicing(c[0], "C3 G3 E4 C5"), Voicing(c[1], "D3 A3 F4 D5")));

        var a = new Scale(Key.AMin).Triads;
        // The same checks in A minor: i–iv–i passes.
        Assert.Empty(await Errors(Voicing(a[0], "A2 E3 C4 A4"), Voicing(a[3], "D3 F3 D4 A4"), Voicing(a[0], "A2 E3 C4 A4")));
        // a[6] is G–B–D, a whole step below A, so i to VII repeats the parallel fifths and
        // octaves.
        Assert.Equal(["ParallelFifths@0:Bass-Tenor", "ParallelOctaves@0:Bass-Soprano", "TriadBassMove2@0:Bass-Bass"],
            await Errors(Voicing(a[0], "A2 E3 C4 A4"), Voicing(a[6], "G2 D3 B3 G4")));
    }

    [Fact]
    public void Scale_chords_have_degrees_qualities_and_numerals()
    {
        // Each chord becomes "degree:notes:type:numeral", with note names written without octaves.
        string Describe(List<ScaleChord> chords) => string.Join(" ", chords.Select(x =>
            $"{x.Degree}:{string.Join("-", x.Chord.Notes.Select(n => n.ToString(false)))}:{x.Chord.ChordType}:{Numeral(x.RomanNumeral)}"));

        var c = new Scale(Key.CMaj);
        Assert.Equal("1:C-E-G:MajorTriad:I 2:D-F-A:MinorTriad:ii 3:E-G-B:MinorTriad:iii 4:F-A-C:MajorTriad:IV " +
                     "5:G-B-D:MajorTriad:V 6:A-C-E:MinorTriad:vi 7:B-D-F:DiminishedTriad:vii°", Describe(c.Triads));
        var a = new Scale(Key.AMin);
        // A minor's triads are the natural-minor ones: the fifth degree is minor and the chords on
        // 3, 6 and 7 carry a flat in the numeral.
        Assert.Equal("1:A-C-E:MinorTriad:i 2:B-D-F:DiminishedTriad:ii° 3:C-E-G:MajorTriad:♭III 4:D-F-A:MinorTriad:iv " +
                     "5:E-G-B:MinorTriad:v 6:F-A-C:MajorTriad:♭VI 7:G-B-D:MajorTriad:♭VII", Describe(a.Triads));

        // GenerateChords gives one chord per degree, so index 4 is degree 5; in first inversion G7
        // is spelled from B and named V65.
        var sevenths = c.GenerateChords(new ChordProperties { Seven = true, Inversion = Inversion.First });
        Assert.Equal("5:B-D-F-G:DominantSeventh:V65", Describe([sevenths[4]]));
        var secondary = a.GenerateChords(new ChordProperties { Seven = true, Secondary = SecondaryChordType.Dominant });
        // Index 3 is degree 4 (D minor); its secondary dominant seventh is A–C#–E–G, named V/iv7.
        Assert.Equal("4:A-C#-E-G:DominantSeventh:V/iv7", Describe([secondary[3]]));
        var sus = c.GenerateChords(new ChordProperties { Triad = true, Sus4 = true });
        // Sus4 puts C in place of the third: G–C–D keeps the major-triad type, and OriginalNotes
        // keeps the replaced B4.
        Assert.Equal("5:G-C-D:MajorTriad:V", Describe([sus[4]]));
        Assert.Equal([Notes.B4], sus[4].Chord.OriginalNotes);
    }

    [Fact]
    public void Every_generated_voicing_holds_the_chord_notes_in_range()
    {
        Voice.SetHumanDefaults();
        // One seventh chord from C major and one first-inversion triad from A minor.
        var chords = new Scale(Key.CMaj).GenerateChords(ChordProperties.Sevenths).Take(1)
            .Concat(new Scale(Key.AMin).GenerateChords(new ChordProperties { Triad = true, Inversion = Inversion.First }).Take(1));
        foreach (var chord in chords)
        {
            var voicings = VoiceLeadingChordsGenerator.GenerateChords(chord, Doubling.Root);
            Assert.NotEmpty(voicings);
            var pitches = chord.Chord.Notes.Select(n => n.ToString(false)).Order().ToList();
            foreach (var v in voicings)
            {
                // The bass always sounds the chord's first listed note, which is the inversion's
                // lowest.
                Assert.Equal(chord.Chord.Notes[0].ToString(false), v.Bass.ToString(false));
                // Octaves dropped and duplicates removed, the voicing holds exactly the chord's
                // pitch classes: a doubling adds no other note and leaves none out.
                Assert.Equal(pitches, v.Notes.Select(n => n.ToString(false)).Distinct().Order());
                // Each voice lies in its own range, and the voices never cross, though two may
                // share a pitch.
                Assert.All(Voice.VoiceKinds, k => Assert.True(v[k].IsInRange(Voice.Get(k)), $"{k} {v[k]}"));
                Assert.True(v.Bass <= v.Tenor && v.Tenor <= v.Alto && v.Alto <= v.Soprano);
            }
        }
    }
}
