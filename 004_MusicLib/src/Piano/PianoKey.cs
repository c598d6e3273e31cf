using MusicLib.Theory;
using System;
using System.Linq;

namespace MusicLib.Piano;

/// <summary>
/// White keys are the chroma values defined in Pitch. Every other value in 0-11 is treated as
/// black.
/// </summary>
public static class PianoKey
{
    /// <summary>
    /// Gets the closest higher White Key from the defined chroma
    /// </summary>
    public static int GetClosestHigherWhiteChroma(Note note)
    {
        if (IsBlack(note))
        {
            // A black key is taken to be one semitone below a white key, so adding 1 gives the
            // next white key.
            return note.ChromaIndex + 1;
        }

        return note.ChromaIndex;
    }

    /// <summary>
    /// Gets the closest lower White Key from the defined chroma
    /// </summary>
    public static int GetClosestLowerWhiteChroma(Note note)
    {
        if (IsBlack(note))
        {
            // Subtracting 1 gives the white key just below.
            return note.ChromaIndex - 1;
        }

        return note.ChromaIndex;
    }

    /// <summary>
    /// Is the chroma for the key pressed an Accidental of the simulated piano
    /// </summary>
    public static bool IsBlack(int chroma)
    {
        // The value is reduced to one octave, so 13 is tested as 1.
        int chr = chroma % Chromatic.ChromaInOctave;
        return !Enum.IsDefined(typeof(Pitch), chr);
    }

    /// <summary>
    /// Is the Key in an Accidental position of the simulated piano
    /// </summary>
    public static bool IsBlack(Note note) =>
            IsBlack(note.ChromaIndex);
    
    /// <summary>
    /// Is the chroma for the key pressed a Natural Key of the simulated piano
    /// </summary>
    public static bool IsWhite(int chroma)
    {
        int chr = chroma % Chromatic.ChromaInOctave;
        
        return Enum.IsDefined(typeof(Pitch), chr);
    }

    /// <summary>
    /// Is the Key in a Natural Key position of the simulated piano
    /// </summary>
    public static bool IsWhite(Note note) =>
        IsWhite(note.ChromaIndex);
}
