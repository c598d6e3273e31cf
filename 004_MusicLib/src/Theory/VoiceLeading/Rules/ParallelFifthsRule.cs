/*
 * Supplies ParallelRule with the single pair ("P5", "P5"), reported as ParallelFifths.
 */
namespace MusicLib.Theory.VoiceLeading.Rules;

public class ParallelFifthsRule : ParallelRule
{
    public ParallelFifthsRule()
        : base([("P5", "P5")], ErrorType.ParallelFifths)
    {
    }
}
