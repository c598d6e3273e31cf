/*
 * Builds the Roman numeral label for a chord on a given scale degree. The degree picks the base
 * numeral, and the chord type sets its case and quality index. Inversion and the seventh flag give
 * the figured-bass figures. The interval of that degree in the scale adds a flat or sharp prefix.
 * Suspension, omitted-fifth and secondary markers are appended last. When originalScale is given,
 * the quality comes from that scale's triad on the same degree, while the accidental still comes
 * from scale.
 */
using Common.Extensions;
using MusicLib.Common;
using MusicLib.Theory;
using MusicLib.Theory.Chords;

namespace MusicLib.Utilities;

public static class RomanNumeralsUtilities
{
	/// <summary>
	/// Indexed with scaleDegree - 1, so only degrees 1 to 8 are accepted; any other degree throws
	/// an index exception.
	/// </summary>
	private static readonly string[] _romans = new[] { "i", "ii", "iii", "iv", "v", "vi", "vii", "viii" };

	public static RomanNumeral GetRomanNumeral(Chord chord, int scaleDegree, Scale scale, SecondaryChordType? secondaryType = null, Scale? originalScale = null)
	{
		var chordType = chord.ChordType;
		if (originalScale != null)
		{
			// The degree is 1-based here as well, so degree 1 reads Triads[0]; the chord's own
			// type is then ignored for case and index.
			chordType = originalScale.Triads[scaleDegree - 1].Chord.ChordType;
		}

		var romanNumeral = new RomanNumeral(_romans[scaleDegree - 1]);

        // Major and augmented Roman numerals are uppercase, minor and diminished are lowercase
        switch (chordType)
        {
            case ChordType.MajorTriad:
            case ChordType.AugmentedTriad:
                romanNumeral.Numeral = romanNumeral.Numeral.ToUpper();
                // Every "M" is removed from the chord type's description, and what remains becomes
                // the quality index shown beside the numeral.
                romanNumeral.Index = chordType.GetDescription().Replace("M", string.Empty);
                break;
            case ChordType.MinorTriad:
            case ChordType.DiminishedTriad:
                romanNumeral.Numeral = romanNumeral.Numeral.ToLower();
                romanNumeral.Index = chordType.GetDescription().Replace("m", string.Empty);
                break;
            case ChordType.MinorSeventh:
            case ChordType.DiminishedSeventh:
            case ChordType.HalfDiminishedSeventh:
            case ChordType.MinorMajorSeventh:
            case ChordType.DiminishedMajorSeventh:
                romanNumeral.Numeral = romanNumeral.Numeral.ToLower();
                // The "7" is stripped from the index; the seventh figures are set separately below
                // from chord.Properties.Seven, not from the chord type.
                romanNumeral.Index = chordType.GetDescription().Replace("7", string.Empty);
                break;
            case ChordType.MajorSeventh:
            case ChordType.DominantSeventh:
            case ChordType.AugmentedSeventh:
            case ChordType.DominantSeventhFlatFive:
                romanNumeral.Numeral = romanNumeral.Numeral.ToUpper();
                romanNumeral.Index = chordType.GetDescription().Replace("7", string.Empty);
                break;
            // Any other chord type keeps the lowercase numeral from _romans and leaves Index
            // unset.
            default:
                break;
        }

        // Inversion figures: 6, 6/4, 7, 6/5, 4/3 and 4/2
        var inversion = chord.Properties.Inversion;
        var isSeven = chord.Properties.Seven;
        switch (inversion)
        {
            case Inversion.First:
                romanNumeral.UpperIndex = "6";
                // First inversion gives 6 for a triad and 6 over 5 for a seventh chord.
                romanNumeral.BottomIndex = isSeven ? "5" : null;
                break;
            case Inversion.Second:
                // Second inversion gives 6 over 4 for a triad and 4 over 3 for a seventh chord.
                romanNumeral.UpperIndex = isSeven ? "4" : "6";
                romanNumeral.BottomIndex = isSeven ? "3" : "4";
                break;
            case Inversion.Third:
                romanNumeral.UpperIndex = "4";
                romanNumeral.BottomIndex = "2";
                break;
            case Inversion.None:
            default:
                // Root position shows 7 only for a seventh chord and no figure for a triad.
                romanNumeral.UpperIndex = isSeven ? "7" : null;
                romanNumeral.BottomIndex = null; // stays null.
                break;
        }

        // Flat sign for a lowered degree, sharp sign for a raised one
        var scaleInterval = Interval.GetInterval(scale.Intervals[scaleDegree - 1]);
        if (scaleInterval.Quality == IntervalQuality.Minor || scaleInterval.Quality == IntervalQuality.Diminished)
        {
			romanNumeral.Numeral = "♭" + romanNumeral.Numeral;
        }
        else if (scaleInterval.Quality == IntervalQuality.Augmented)
        {
			romanNumeral.Numeral = "♯" + romanNumeral.Numeral;
        }

        // Suspended and omitted
        if (chord.Properties.Sus2)
        {
            romanNumeral.Additional.Add("sus2");
        }
        if (chord.Properties.Sus4)
        {
            romanNumeral.Additional.Add("sus4");
        }
        if (chord.Properties.No5)
        {
            romanNumeral.Additional.Add("no5");
        }

        // Secondary chords
        romanNumeral.SecondaryNumeral = secondaryType is not null and not SecondaryChordType.None
            ? secondaryType?.GetDescription() 
            : null;

        return romanNumeral;
    }
}
