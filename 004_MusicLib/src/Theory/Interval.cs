/*
 * Represents an interval by its degree number, quality and semitone count, parsed from short
 * strings whose number and quality letter come in either order. Identify and IdentifySmall compute
 * semitones and degree number from two notes. IntervalDictionary then turns that pair into such a
 * string, and GetInterval parses it back. Ordering uses semitones only, while equality needs all
 * three properties to match.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using MusicLib.Common;
using MusicLib.Dictionaries;
using MusicLib.Extensions;

namespace MusicLib.Theory;

/// <summary>
///     Interval note class. Can be used for Interval manipulation.
/// </summary>
public partial class Interval : IComparable<Interval>
{
    public int Number { get; set; }

    public IntervalQuality Quality { get; set; }

    public int Semitones { get; set; }

    /// <summary>
    /// Intervals with equal semitones but a different number or quality compare as 0 here, yet are
    /// not Equal.
    /// </summary>
    public int CompareTo(Interval other)
    {
        if (other == null)
        {
            return 1;
        }

        return Semitones - other.Semitones;
    }

    /// <summary>
    /// Tries number-then-quality first, then quality-then-number; the regex groups swap, hence the
    /// different group indexes. Semitones come from a lookup on the whole input string. Input
    /// matching neither form throws MusicLibException, and a digit run too large for int makes
    /// int.Parse throw OverflowException.
    /// </summary>
    public static Interval GetInterval(string str)
    {
        int number;
        string quality;

        // Group matching
        Match m = InvRegex1().Match(str);
        if (!m.Success)
        {
            m = InvRegex2().Match(str);
            if (!m.Success)
            {
                throw new MusicLibException("Incorrect interval short.");
            }

            number = int.Parse(m.Groups[2].Value, NumberStyles.Integer, CultureInfo.InvariantCulture);
            quality = m.Groups[1].Value;
        }
        else
        {
            number = int.Parse(m.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture);
            quality = m.Groups[2].Value;
        }

        // Setting values
        return new Interval
        {
            Number    = number,
            Quality   = quality.ToIntervalQuality(),
            Semitones = IntervalDictionary.GetSemitones(str),
        };
    }

    public static Interval Identify(Note n1, Note n2)
    {
        ArgumentNullException.ThrowIfNull(n1, nameof(n1));
        ArgumentNullException.ThrowIfNull(n2, nameof(n2));
        // The swap makes both differences count from the note that Note's own ordering puts lower.
        if (n2 < n1)
        {
            (n2, n1) = (n1, n2);
        }

        int semitones = n2.ChromaIndex - n1.ChromaIndex;
        // The degree count is inclusive: pitch indexes 0 and 2 in one octave give 2-0+1 = 3;
        // indexes 2 and 0 with the second note an octave higher give 0-2+1+7 = 6.
        int number = n2.Pitch.Index() - n1.Pitch.Index() + 1 + (n2.Octave - n1.Octave) * 7;
        // The wide lookup is the only difference from IdentifySmall, which passes the same pair to
        // GetSmallInterval.
        return GetInterval(IntervalDictionary.GetWideInterval(semitones, number));
    }

    public static Interval IdentifySmall(Note n1, Note n2)
    {
        ArgumentNullException.ThrowIfNull(n1, nameof(n1));
        ArgumentNullException.ThrowIfNull(n2, nameof(n2));
        if (n2 < n1)
        {
            (n2, n1) = (n1, n2);
        }

        int semitones = n2.ChromaIndex - n1.ChromaIndex;
        int number = n2.Pitch.Index() - n1.Pitch.Index() + 1 + (n2.Octave - n1.Octave) * 7;
        return GetInterval(IntervalDictionary.GetSmallInterval(semitones, number));
    }

    public static bool operator !=(Interval? left, Interval? right)
    {
        return !(left == right);
    }

    /// <summary>
    /// A null left side is less than any non-null right side and not less than null.
    /// </summary>
    public static bool operator <(Interval? left, Interval? right)
    {
        if (left is not null)
        {
            return left.CompareTo(right) < 0;
        }
        return right != null;
    }

    public static bool operator <=(Interval? left, Interval? right)
    {
        return left is null || left.CompareTo(right) <= 0;
    }

    public static bool operator ==(Interval left, Interval right)
    {
        return EqualityComparer<Interval>.Default.Equals(left, right);
    }

    public static bool operator >(Interval left, Interval right)
    {
        // With a null left side the lifted comparison is null > 0, which is false.
        return left?.CompareTo(right) > 0;
    }

    public static bool operator >=(Interval? left, Interval? right)
    {
        if (left is not null)
        {
            return left.CompareTo(right) >= 0;
        }
        return right is null;
    }

    public override bool Equals(object? obj)
    {
        return obj is Interval interval && Number == interval.Number && Quality == interval.Quality && Semitones == interval.Semitones;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Number, Quality, Semitones);
    }

    public override string ToString()
    {
        // Number followed by the quality's description, formatted with the current culture.
        return string.Format(CultureInfo.CurrentCulture, "{0}{1}", Number, Quality.GetDescription());
    }

    [GeneratedRegex("^(\\d+)(d|m|M|P|A)$")]
    private static partial Regex InvRegex1();

    [GeneratedRegex("^(d|m|M|P|A)(\\d+)$")]
    private static partial Regex InvRegex2();
}
