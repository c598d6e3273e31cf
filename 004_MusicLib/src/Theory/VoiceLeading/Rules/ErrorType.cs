/*
 * Names the voice-leading problems a chord check can flag, with None as the default value meaning
 * no problem. The names cover doubling, parallel fifths and octaves, spacing, voice range and
 * crossing, bass motion, leaps and the handling of seventh chords.
 */
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public enum ErrorType
{
    None,
    AugmentedInterval,
    DoubleRoot,
    FirstInversionDimDoubling,
    FirstInversionDoubling,
    ParallelFifths,
    ParallelOctaves,
    SecondarySeventh,
    SecondInversionDoubling,
    SeventhGeneral,
    Spacing,
    TriadBassMove2,
    TriadBassMove36,
    TriadBassMove45,
    VoiceCrossing,
    VoiceOutOfRange,
    SuccessiveRootPosition7th,
    Consecutive1stInversionChords,
    ApproachSevenChord,
    LargeLeaps,
    RepetitionOfTheBass,
    LeadingToneDoubled,
    V7toI,
    DimVII7,
    SuccessiveSecondarySevents
}
