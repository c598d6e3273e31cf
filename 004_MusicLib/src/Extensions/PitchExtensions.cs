/*
 * Maps raw chroma numbers onto the Pitch enum and walks pitches by letter, carrying octave changes
 * through a ref argument. Ceiling and Floor snap a chroma to a defined Pitch, while Index and Step
 * use the enum's declared order.
 */
using MusicLib.Theory;
using System;

namespace MusicLib.Extensions;

public static class PitchExtensions
{
    public static Pitch Ceiling(int pitch)
    {
        pitch %= Chromatic.ChromaInOctave;
        // Climbs until a defined Pitch value is reached; climbing stops at 11.
        while (!Enum.IsDefined(typeof(Pitch), pitch) && pitch < 11)
        {
            pitch++;
        }

        return (Pitch)pitch;
    }

    public static Pitch Floor(int pitch)
    {
        pitch %= Chromatic.ChromaInOctave;
        // Descends until a defined Pitch value is reached, stopping at 0.
        while (!Enum.IsDefined(typeof(Pitch), pitch) && pitch > 0)
        {
            pitch--;
        }

        return (Pitch)pitch;
    }

    public static int Index(this Pitch pitch)
    {
        var pitches = (Pitch[])Enum.GetValues(typeof(Pitch));
        return Array.IndexOf(pitches, pitch);
    }

    public static Pitch Step(this Pitch src, int step, ref int oct)
    {
        var pitches = (Pitch[])Enum.GetValues(typeof(Pitch));
        int index = Array.IndexOf(pitches, src) + step;

        // Wraps in either direction and changes oct once per full pass, so stepping -1 from the
        // first pitch gives the last pitch with oct lowered by one.
        while (index < 0)
        {
            index += pitches.Length;
            oct--;
        }

        while (index >= pitches.Length)
        {
            index -= pitches.Length;
            oct++;
        }

        return pitches[index];
    }
}
