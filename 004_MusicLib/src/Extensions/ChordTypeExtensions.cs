using Common.Extensions;
using MusicLib.Theory;
using System;

namespace MusicLib.Extensions;

public static class ChordTypeExtensions
{
    /// <summary>
    /// Defines whether the Chord has a seventh in its composition
    /// </summary>
    /// <param name="chordType">Chord to evaluate</param>
    public static bool IsSevenChord(this ChordType chordType) => chordType.GetDescription().IndexOf('7') != -1;
}
