/*
 * Ties a chord to a scale degree and an optional secondary function, and works out the original
 * scale and the Roman numeral label once, at construction. The public constructor derives
 * OriginalScale from the scale for secondary chords. The private one takes OriginalScale as given,
 * which lets GetInversion reuse it. Equality and hashing use degree, chord, scale and secondary
 * type, but not the derived OriginalScale or RomanNumeral.
 */
using MusicLib.Extensions;
using MusicLib.Theory;
using MusicLib.Theory.Chords;
using MusicLib.Utilities;

namespace MusicLib.Common;

public class ScaleChord
{
    public ScaleChord(Scale scale, Chord chord, int degree, SecondaryChordType secondaryType)
    {
        Scale = scale;
        Chord = chord;
        Degree = degree;
        SecondaryType = secondaryType;

        // For a chord with no secondary type there is no original scale, so OriginalScale stays
        // null.
        OriginalScale = secondaryType != SecondaryChordType.None ?
            scale.GetPrimaryScale(secondaryType) :
            null;

        RomanNumeral =  RomanNumeralsUtilities.GetRomanNumeral(Chord, Degree, Scale, SecondaryType, OriginalScale);
    }
    private ScaleChord(Scale scale, Chord chord, int degree, SecondaryChordType secondaryType, Scale? originalScale)
    {
        Scale = scale;
        Chord = chord;
        Degree = degree;
        SecondaryType = secondaryType;
        OriginalScale = originalScale;

        RomanNumeral = RomanNumeralsUtilities.GetRomanNumeral(Chord, Degree, Scale, SecondaryType, OriginalScale);
    }
    public int Degree { get; }
    public Chord Chord { get; }
    public Scale? OriginalScale { get; }
    public RomanNumeral RomanNumeral { get; }
    public Scale Scale { get; }
    public SecondaryChordType SecondaryType { get; }

    public static bool operator !=(ScaleChord? left, ScaleChord? right)
    {
        return !(left == right);
    }
    public static bool operator ==(ScaleChord? left, ScaleChord? right)
    {
        // The default comparer treats two nulls as equal and a single null as unequal, and calls
        // Equals otherwise.
        return EqualityComparer<ScaleChord?>.Default.Equals(left, right);
    }
    public override bool Equals(object? obj)
    {
        return obj is ScaleChord chord &&
               Degree == chord.Degree &&
               Chord == chord.Chord &&
               Scale == chord.Scale &&
               SecondaryType == chord.SecondaryType;
    }
    public override int GetHashCode()
    {
        return HashCode.Combine(Degree, Chord, Scale, SecondaryType);
    }
    public ScaleChord GetInversion(Inversion inversion)
    {
        var inverted = Chord.GetInversion(inversion);

        // Keeps this instance's OriginalScale rather than deriving it again; the label is
        // recomputed for the inverted chord.
        return new ScaleChord(Scale, inverted, Degree, SecondaryType, OriginalScale);
    }
}
