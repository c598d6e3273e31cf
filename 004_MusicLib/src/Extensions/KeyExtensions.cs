/*
 * Derives facts about a Key from its enum name or its key signature: accidental direction, root
 * note, major or minor, and a short label.
 */
using MusicLib.Theory;
using System;
using System.Linq;

namespace MusicLib.Extensions;

public static class KeyExtensions
{
    public static Accidental GetAccidental(this Key key)
    {
        // A negative accidental count means flats and a positive one sharps; zero gives Natural.
        return KeySignature.GetKeySignature(key) switch
        {
            var signature when signature.NoOfAccidentals < 0 => Accidental.Flat,
            var signature when signature.NoOfAccidentals > 0 => Accidental.Sharp,
            _ => Accidental.Natural
        };
    }

    public static Note GetRoot(this Key key)
    {
        var keyStr = key.ToString();
        var pitch = (Pitch)Enum.Parse(typeof(Pitch), keyStr[0].ToString());
        // The second character of the name carries the accidental: 'b' is flat, 's' is sharp, and
        // anything else is natural.
        var accidental = keyStr[1] switch
        {
            'b' => Accidental.Flat,
            's' => Accidental.Sharp,
            _ => Accidental.Natural
        };

        // Pitches whose enum value is below A get octave 4; A and above get octave 3.
        var octave = pitch < Pitch.A ? 4 : 3;
        return new Note(pitch, octave, accidental);
    }

    public static string GetScaleType(this Key key) =>
        key.ToString().Contains("maj", StringComparison.OrdinalIgnoreCase) ? "Major" : "Minor";

    /// <summary>
    /// Drops "Maj", turns "Min" into "m", then every 's' into '#'; for example, a name such as
    /// "FsMin" would become "F#m".
    /// </summary>
    public static string GetShort(this Key value) => value.ToString().Replace("Maj", string.Empty).Replace("Min", "m").Replace("s", "#");

    public static bool IsMajor(this Key key) => key.ToString().Contains("maj", StringComparison.OrdinalIgnoreCase);

    public static bool IsMinor(this Key key) => key.ToString().Contains("min", StringComparison.OrdinalIgnoreCase);
}
