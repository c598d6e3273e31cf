using MusicLib.Theory;
using MusicLib.Theory.Chords;

namespace MusicLib.Utilities;

public static class ChordHelper
{
    /// <summary>
    /// V (or V7) followed by vi (VI in minor) of the same scale, neither a secondary chord.
    /// </summary>
    public static bool IsDeceptiveCadence(VoiceLeadingChord prev, VoiceLeadingChord next) =>
        prev.Degree == 5 && next.Degree == 6 &&
        prev.SecondaryType == SecondaryChordType.None && next.SecondaryType == SecondaryChordType.None &&
        prev.ScaleChord.Scale == next.ScaleChord.Scale;
}
