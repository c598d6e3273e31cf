/*
 * Flags adjacent upper voices in one chord whose ChromaIndex values differ by more than 13.
 * Soprano-alto and alto-tenor produce separate pairs, and tenor-bass is not checked. For example,
 * a difference of 14 is flagged and 13 passes.
 */
namespace MusicLib.Theory.VoiceLeading.Rules;

public class SpacingRule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index < 0 || index >= chords.Count)
            return null;
        
        var result = new CheckResult(chords[index], ErrorType.Spacing);
        if (chords[index].Soprano.ChromaIndex - chords[index].Alto.ChromaIndex > 13)
            result.Voices.Add((VoiceKind.Soprano, VoiceKind.Alto));
        if (chords[index].Alto.ChromaIndex - chords[index].Tenor.ChromaIndex > 13)
            result.Voices.Add((VoiceKind.Alto, VoiceKind.Tenor));
        
        return result;
    }
}
