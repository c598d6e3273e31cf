/*
 * Maps each error type to a rule object and returns the rules for a requested set of error types.
 * The rule instances are created once in a static table, so every call returns the same objects.
 */
using MusicLib.Theory.VoiceLeading.Rules;

namespace MusicLib.Utilities;

public static class RulesCheckersFactory
{
    /// <summary>
    /// Each ErrorType can appear only once; a duplicate key would make the static initializer
    /// throw. Error types missing from this table are silently skipped by GetChordRuleCheckers.
    /// </summary>
    private static readonly Dictionary<ErrorType, IChordRule> _chordRules = new()
    {
        { ErrorType.AugmentedInterval, new AugmentedIntervalRule() },
        { ErrorType.DoubleRoot, new RootDoublingRule() },
        { ErrorType.FirstInversionDimDoubling, new FirstInversionTriadDimDoublingRule() },
        { ErrorType.FirstInversionDoubling, new FirstInversionTriadDoublingRule() },
        { ErrorType.ParallelFifths, new ParallelFifthsRule() },
        { ErrorType.ParallelOctaves, new ParallelOctavesRule() },
        { ErrorType.SecondarySeventh, new SecondarySeventhDownByStep() },
        { ErrorType.SecondInversionDoubling, new SecondTriadDoublingRule() },
        { ErrorType.SeventhGeneral, new SeventhGeneralRule() },
        { ErrorType.Spacing, new SpacingRule() },
        { ErrorType.TriadBassMove2, new RootTriadBassMove2Rule() },
        { ErrorType.TriadBassMove36, new RootTriadBassMove36Rule() },
        { ErrorType.TriadBassMove45, new RootTriadBassMove45Rule() },
        { ErrorType.VoiceCrossing, new VoiceCrossingRule() },
        { ErrorType.VoiceOutOfRange, new VoiceRangeRule() },
        { ErrorType.SuccessiveRootPosition7th, new SuccessiveRootPosition7thRule() },
        { ErrorType.Consecutive1stInversionChords, new Consecutive1stInversionChordsRule() },
        { ErrorType.ApproachSevenChord, new ApproachSevenRule() },
        { ErrorType.LargeLeaps, new LargeLeapsRule() },
        { ErrorType.RepetitionOfTheBass, new RepetitionOfTheBassNoteRule() },
        { ErrorType.LeadingToneDoubled, new LeadingToneDoubledRule() },
        { ErrorType.V7toI, new V7toIRule() },
        { ErrorType.DimVII7, new DimVII7Rule() },
        { ErrorType.SuccessiveSecondarySevents, new SuccessiveSecondarySeventsRule() },
    };

    public static List<IChordRule> GetChordRuleCheckers(List<ErrorType> errorTypes)
    {
        // The returned order follows the dictionary's enumeration, not the order of errorTypes.
        // Repeated entries in errorTypes still yield each rule only once.
        return _chordRules.Where(x => errorTypes.Contains(x.Key)).Select(x => x.Value).ToList();
    }
}
