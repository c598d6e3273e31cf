/*
 * Checks the theory that the voice-leading rules rest on: interval names and sizes, key
 * signatures, the packed ChordProperties state, value equality of scales, chords and chroma sets,
 * and single rules fed hand-picked voicings. Check runs one rule at every chord index and keeps
 * only error results, so each assertion sees exactly the voice pairs that rule flags. Voicings are
 * looked up through MusicLibJobTests.Voicing, and the class shares that collection because voice
 * ranges are process-wide.
 */
using MusicLib;
using MusicLib.Dictionaries;
using MusicLib.Dictionaries.Scales;
using MusicLib.Extensions;
using MusicLib.Theory;
using MusicLib.Theory.Chords;
using MusicLib.Theory.VoiceLeading;
using MusicLib.Theory.VoiceLeading.Rules;
using static FourPartHarmony.Tests.MusicLibJobTests;

namespace FourPartHarmony.Tests;

/// <summary>The rules and the music theory the voice-leading jobs rest on.</summary>
[Collection(nameof(MusicLibJobTests))]
public class MusicLibRuleTests
{
    [Fact]
    public void Intervals_are_named_and_sized_in_both_forms_and_compound()
    {
        // Quality and number are accepted in either order. The sizes are semitones: m10 is 12 + 3
        // = 15, P15 is two octaves (24), and d1 is one below unison (-1).
        Assert.Equal([4, 4, 15, 6, 6, 24, -1], new[] { "M3", "3M", "m10", "A4", "d5", "P15", "d1" }.Select(IntervalDictionary.GetSemitones));
        // Sixteen semitones spanning a tenth are named M10, keeping the compound size.
        Assert.Equal("M10", IntervalDictionary.GetWideInterval(16, 10));
        // The small form folds compounds down: 24 semitones over a fifteenth become P8, and 13
        // semitones over a ninth become m2.
        Assert.Equal("P8", IntervalDictionary.GetSmallInterval(24, 15));
        Assert.Equal("m2", IntervalDictionary.GetSmallInterval(13, 9));
        // A third has no perfect quality, so the name is rejected with MusicLibException.
        Assert.Throws<MusicLib.Common.MusicLibException>(() => IntervalDictionary.GetSemitones("P3"));
        // C4 plus 15 semitones is E-flat in the next octave up.
        Assert.Equal(new Note(Pitch.E, 5, Accidental.Flat), Notes.C4.TransposeUp("m10"));
        // A preferred sharp only applies to black keys: C stays C natural, and the chroma of F#3
        // gives F#3 back.
        Assert.Equal(Notes.C4, Note.FromChroma(Notes.C4.ChromaIndex, Accidental.Sharp));
        Assert.Equal(Notes.Fs3, Note.FromChroma(Notes.Fs3.ChromaIndex, Accidental.Sharp));
    }

    [Fact]
    public void Key_signature_places_its_accidentals_and_marks_only_departures()
    {
        var d = KeySignature.GetKeySignature(Key.BMin);
        Assert.Equal(2, d.NoOfAccidentals);
        // B minor's two sharps are placed at F#3 and C#3 on the bass clef.
        Assert.Equal([Notes.Fs3, Notes.Cs3], d.GetAccidentals(Clef.FClef));
        // Flats are counted as negative, so C minor's three flats give -3.
        Assert.Equal(-3, KeySignature.GetKeySignature(Key.CMin).NoOfAccidentals);
        // A note that matches the signature (F#) or is untouched by it (G) needs no mark.
        Assert.Null(d.GetAccidentalForNote(Clef.GClef, Notes.Fs4));
        Assert.Null(d.GetAccidentalForNote(Clef.GClef, Notes.G4));
        // C natural is marked, because the signature sharps C; G# is marked sharp.
        Assert.Equal(Accidental.Natural, d.GetAccidentalForNote(Clef.GClef, Notes.C4));
        Assert.Equal(Accidental.Sharp, d.GetAccidentalForNote(Clef.GClef, Notes.Gs4));
    }

    [Fact]
    public void Borrowed_scale_keeps_its_mode_beside_the_other_flags()
    {
        foreach (var mode in Enum.GetValues<ScaleMode>())
        {
            var p = new ChordProperties { Seven = true, Secondary = SecondaryChordType.LeadingTone, BorrowedScale = mode };
            // Only BorrowedScale is read back from properties rebuilt from the packed State; the
            // check is that every mode survives beside the LeadingTone and Seven flags.
            Assert.Equal((mode, SecondaryChordType.LeadingTone, true), (new ChordProperties(p.State.Value).BorrowedScale, p.Secondary, p.Seven));
        }
    }

    [Fact]
    public void Equal_chords_scales_and_pitch_sets_hash_alike()
    {
        var (c1, c2) = (new Scale(Key.CMaj), new Scale(Key.CMaj));
        // Two separately built C major scales count as one in a set, and so do their dominant
        // chords and those chords' chroma sets; this needs equal hash codes as well as Equals.
        Assert.Single(new HashSet<Scale> { c1, c2 });
        Assert.Single(new HashSet<Chord> { c1.Triads[4].Chord, c2.Triads[4].Chord });
        Assert.Single(new HashSet<Chromatic> { c1.Triads[4].Chord.Chroma, c2.Triads[4].Chord.Chroma });
    }

    /// <summary>
    /// A result is kept only when it is a CheckResult and marked as an error.
    /// </summary>
    static List<CheckResult> Check(IChordRule rule, params VoiceLeadingChord[] chords) =>
        Enumerable.Range(0, chords.Length).Select(i => rule.Check([.. chords], i)).OfType<CheckResult>().Where(r => r.IsError).ToList();

    [Fact]
    public void Rules_handle_minor_keys_secondary_and_suspended_chords()
    {
        // Voicings such as G2 or D5 are looked up in the human default ranges.
        Voice.SetHumanDefaults();
        var c = new Scale(Key.CMaj);
        var a = new Scale(Key.AMin);

        // A minor has no leading tone: a 6/4 with an undoubled fifth is flagged, not thrown on.
        var i64 = a.GenerateChords(new ChordProperties { Triad = true, Inversion = Inversion.Second })[0];
        // Exactly one error for the A minor 6/4 voicing with A doubled and E alone in the bass.
        Assert.Single(Check(new SecondTriadDoublingRule(), Voicing(i64, "E3 A3 C4 A4")));

        // V/V to IV in one scale: F# to F is an augmented prime, with both roots in the bass.
        var vOfV = c.GenerateChords(new ChordProperties { Triad = true, Secondary = SecondaryChordType.Dominant })[4];
        // F#4 in the alto falls to F4; the single error includes the alto-to-alto pair.
        Assert.Contains((VoiceKind.Alto, VoiceKind.Alto),
            Check(new AugmentedIntervalRule(), Voicing(vOfV, "D3 A3 F#4 D5"), Voicing(c.Triads[3], "F3 A3 F4 C5")).Single().Voices);

        // V7/V before I6/4 and V7sus4 before I are not V7-I; a falling leading tone in V7-I is.
        var v7OfV = c.GenerateChords(new ChordProperties { Seven = true, Secondary = SecondaryChordType.Dominant })[4];
        var i64c = c.GenerateChords(new ChordProperties { Triad = true, Inversion = Inversion.Second })[0];
        // D7 going to C major's 6/4 is not treated as V7–I, so the rule reports nothing.
        Assert.Empty(Check(new V7toIRule(), Voicing(v7OfV, "D3 C4 F#4 A4"), Voicing(i64c, "G2 C4 E4 G4", Doubling.Fifth)));
        var v7sus = c.GenerateChords(new ChordProperties { Seven = true, Sus4 = true })[4];
        Assert.Empty(Check(new V7toIRule(), Voicing(v7sus, "G2 F3 C4 D5"), Voicing(c.Triads[0], "C3 E3 G4 C5")));
        var v7 = c.GenerateChords(ChordProperties.Sevenths)[4];
        // In the real V7–I, the leading tone B4 in the soprano falls to G4; that soprano move is
        // the only pair reported.
        Assert.Equal([(VoiceKind.Soprano, VoiceKind.Soprano)],
            Check(new V7toIRule(), Voicing(v7, "G2 F3 D4 B4"), Voicing(c.Triads[0], "C3 E3 G4 G4", Doubling.Fifth)).Single().Voices);

        // vii-half-diminished-7 without its fifth still has its leading tone checked.
        var vii7 = c.GenerateChords(new ChordProperties { Seven = true, No5 = true })[6];
        // With no fifth in the chord (B–D–A), the soprano's B4 falling to G4 is still caught by
        // DimVII7Rule.
        Assert.Contains((VoiceKind.Soprano, VoiceKind.Soprano),
            Check(new DimVII7Rule(), Voicing(vii7, "B2 D3 A3 B4"), Voicing(c.Triads[0], "C3 E3 G3 G4", Doubling.Fifth)).Single().Voices);
    }
}
