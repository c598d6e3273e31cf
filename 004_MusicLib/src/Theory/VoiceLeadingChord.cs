/*
 * Represents one chord as four voiced notes plus the ScaleChord they realise. Chord-level facts
 * such as degree, type, inversion and triad or seventh status are read through ScaleChord. The
 * voice-leading rules address notes by VoiceKind through the indexer.
 */
using MusicLib.Common;
using MusicLib.Theory.Chords;

namespace MusicLib.Theory;

public class VoiceLeadingChord : ICloneable, IComparable<VoiceLeadingChord>
{
    private readonly List<ChordNote> _notes;

    public VoiceLeadingChord(
        ChordNote bass,
        ChordNote tenor,
        ChordNote alto,
        ChordNote soprano,
        ScaleChord scaleChord)
    {
        // The named accessors read fixed positions, so this list must stay in bass, tenor, alto,
        // soprano order.
        _notes = [bass, tenor, alto, soprano];
        ScaleChord = scaleChord;
    }

    public ChordNote Alto => _notes[2];

    public Chord BaseChord => ScaleChord.Chord;

    public ChordNote Bass => _notes[0];

    public int Degree => ScaleChord.Degree;

    public ChordType ChordType => ScaleChord.Chord.ChordType;

    public Inversion Inversion => ScaleChord.Chord.Properties.Inversion;

    public bool IsSeven => ScaleChord.Chord.Properties.Seven;

    public bool IsTriad => ScaleChord.Chord.Properties.Triad;

    public IReadOnlyList<ChordNote> Notes => _notes;

    public RomanNumeral RomanNumeral => ScaleChord.RomanNumeral;

    public ScaleChord ScaleChord { get; }

    public SecondaryChordType SecondaryType => ScaleChord.SecondaryType;

    public ChordNote Soprano => _notes[3];

    public ChordNote Tenor => _notes[1];

    /// <summary>
    /// Any other kind, such as Undefined, throws ArgumentException.
    /// </summary>
    public ChordNote this[VoiceKind kind] =>
        kind switch
        {
            VoiceKind.Soprano => Soprano,
            VoiceKind.Alto => Alto,
            VoiceKind.Tenor => Tenor,
            VoiceKind.Bass => Bass,
            _ => throw new ArgumentException(nameof(kind)),
        };

    /// <summary>
    /// Builds a new chord from the same four notes and the same ScaleChord.
    /// </summary>
    public object Clone() => new VoiceLeadingChord(Bass, Tenor, Alto, Soprano, ScaleChord);

    /// <summary>
    /// Returns 0 only when other is non-null and all four notes, the base chord, the degree and the
    /// scale chord are equal. It returns 1 for any difference and never a negative value.
    /// </summary>
    public int CompareTo(VoiceLeadingChord? other)
    {
        var equals = other is not null &&
            Bass == other.Bass &&
            Tenor == other.Tenor &&
            Alto == other.Alto &&
            Soprano == other.Soprano &&
            BaseChord == other.BaseChord &&
            Degree == other.Degree &&
            ScaleChord == other.ScaleChord;

        return equals ? 0 : 1;
    }
}
