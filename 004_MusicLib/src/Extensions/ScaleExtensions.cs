using MusicLib.Common;
using MusicLib.Dictionaries;
using MusicLib.Theory;
using MusicLib.Theory.Chords;

namespace MusicLib.Extensions;

public static class ScaleExtensions
{
    /// <summary>
    /// Shapes of the secondary chords from their root, as seventh chords; a triad takes the first
    /// three notes.
    /// </summary>
    private static readonly Dictionary<SecondaryChordType, ChordInfo> _secondaryShapes = new()
    {
        { SecondaryChordType.Dominant, new() { Intervals = "P1 M3 P5 m7" } },
        { SecondaryChordType.LeadingTone, new() { Intervals = "P1 m3 d5 d7" } },
        { SecondaryChordType.Subdominant, new() { Intervals = "P1 M3 P5 M7" } },
    };

    /// <summary>
    /// One chord per scale degree (Degree 1 to Length), stacked in thirds of the scale, or with a
    /// secondary type the secondary chord leading to that degree (V/x a fifth above it, vii°/x a
    /// semitone below, IV/x a fourth above). Sus2/Sus4 put the second or fourth in place of the
    /// third and B5/S5 lower or raise the fifth; the replaced notes stay as OriginalThird and
    /// OriginalFifth. The chords come in the inversion the properties ask for. Runs inside Scale's
    /// constructor, so it reads only the scale's notes.
    /// </summary>
    public static List<ScaleChord> GenerateChords(this Scale scale, ChordProperties properties)
    {
        var rootPosition = new ChordProperties(properties) { Inversion = Inversion.None };
        var chords = new List<ScaleChord>(scale.Length);

        for (var i = 0; i < scale.Length; i++)
        {
            Note[] notes;
            if (properties.Secondary == SecondaryChordType.None)
            {
                notes = [scale[i], scale[i + 2], scale[i + 4], scale[i + 6]];
            }
            else
            {
                var root = properties.Secondary switch
                {
                    SecondaryChordType.Dominant => scale[i].TransposeDown("P4"),
                    SecondaryChordType.LeadingTone => scale[i].TransposeDown("m2"),
                    _ => scale[i].TransposeDown("P5"),
                };
                notes = _secondaryShapes[properties.Secondary].GetChordNotes(root);
            }

            var chordNotes = new List<ChordNote>
            {
                new(notes[0], ChordNoteDegree.Root),
                new(notes[1], ChordNoteDegree.Third),
                new(notes[2], ChordNoteDegree.Fifth),
            };
            if (properties.Seven)
                chordNotes.Add(new ChordNote(notes[3], ChordNoteDegree.Seventh));

            if (properties.Sus2 || properties.Sus4)
            {
                var suspended = properties.Secondary == SecondaryChordType.None
                    ? scale[i + (properties.Sus4 ? 3 : 1)]
                    : notes[0].TransposeUp(properties.Sus4 ? "P4" : "M2");
                chordNotes[1] = new ChordNote(suspended, ChordNoteDegree.Third);
                chordNotes.Add(new ChordNote(notes[1], ChordNoteDegree.OriginalThird));
            }

            if (properties.B5 || properties.S5)
            {
                var altered = properties.B5 ? notes[2].TransposeDown("A1") : notes[2].TransposeUp("A1");
                chordNotes[2] = new ChordNote(altered, ChordNoteDegree.Fifth);
                chordNotes.Add(new ChordNote(notes[2], ChordNoteDegree.OriginalFifth));
            }

            var chord = new Chord(rootPosition, chordNotes.ToArray());
            chords.Add(new ScaleChord(scale, chord.GetInversion(properties.Inversion), i + 1, properties.Secondary));
        }

        return chords;
    }

    /// <summary>
    /// The scale whose chords a secondary chord of this scale leads to: secondary chords are kept
    /// with the scale they were generated from (the key's or a borrowed one), so this is the scale
    /// itself, and its triad on the chord's degree names the numeral's case.
    /// </summary>
    public static Scale GetPrimaryScale(this Scale scale, SecondaryChordType secondaryType) => scale;
}
