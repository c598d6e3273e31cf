/*
 * Supplies ParallelRule with the single pair ("P8", "P8"), reported as ParallelOctaves.
 */
namespace MusicLib.Theory.VoiceLeading.Rules;

public class ParallelOctavesRule : ParallelRule
{
    public ParallelOctavesRule()
        : base([("P8", "P8")], ErrorType.ParallelOctaves)
    {
    }
}
