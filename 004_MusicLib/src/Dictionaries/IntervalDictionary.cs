using System.Globalization;
using System.Text.RegularExpressions;
using MusicLib.Common;

namespace MusicLib.Dictionaries;

/// <summary>
/// Interval names and their sizes: a name is a quality (P, M, m, d, A) and a number, in either
/// order ("M3" or "3M"); numbers above 8 are compound intervals (M10 is an octave and a M3).
/// </summary>
public static partial class IntervalDictionary
{
    /// <summary>
    /// Semitones of the perfect or major interval for each number 1 to 7 within one octave.
    /// </summary>
    private static readonly int[] _baseSemitones = [0, 2, 4, 5, 7, 9, 11];

    public static int GetSemitones(string interval)
    {
        var m = NameRegex().Match(interval);
        if (!m.Success)
            throw new MusicLibException("Incorrect interval short.");

        var quality = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[4].Value;
        var number = int.Parse(m.Groups[1].Success ? m.Groups[2].Value : m.Groups[3].Value, CultureInfo.InvariantCulture);
        if (number < 1)
            throw new MusicLibException("Incorrect interval short.");

        var perfect = IsPerfect(number);
        int shift = (quality, perfect) switch
        {
            ("P", true) or ("M", false) => 0,
            ("A", _) => 1,
            ("d", true) or ("m", false) => -1,
            ("d", false) => -2,
            _ => throw new MusicLibException("Incorrect interval short."),
        };

        return BaseSemitones(number) + shift;
    }

    /// <summary>
    /// The name for a span of semitones written over number letter steps, keeping compound numbers
    /// (16 semitones over 10 steps gives "M10"). Spans beyond augmented or diminished take the
    /// nearest of the two, as the names have no doubled qualities.
    /// </summary>
    public static string GetWideInterval(int semitones, int number)
    {
        var shift = semitones - BaseSemitones(number);
        string quality = IsPerfect(number)
            ? shift switch { <= -1 => "d", 0 => "P", _ => "A" }
            : shift switch { <= -2 => "d", -1 => "m", 0 => "M", _ => "A" };

        return quality + number.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// As GetWideInterval, with compound intervals reduced by octaves to at most an octave, so a
    /// fifteenth is "P8" and a tenth "M3"; an octave stays "P8".
    /// </summary>
    public static string GetSmallInterval(int semitones, int number)
    {
        while (number > 8)
        {
            number -= 7;
            semitones -= 12;
        }

        return GetWideInterval(semitones, number);
    }

    /// <summary>
    /// Unisons, fourths, fifths and their octaves take P; the rest take M.
    /// </summary>
    private static bool IsPerfect(int number) => (number - 1) % 7 is 0 or 3 or 4;

    private static int BaseSemitones(int number) =>
        (number - 1) / 7 * 12 + _baseSemitones[(number - 1) % 7];

    [GeneratedRegex("^(?:(d|m|M|P|A)(\\d+)|(\\d+)(d|m|M|P|A))$")]
    private static partial Regex NameRegex();
}
