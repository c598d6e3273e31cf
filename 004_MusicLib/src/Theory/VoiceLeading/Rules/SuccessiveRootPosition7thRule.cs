/*
 * Flags two different consecutive chords that are both root-position seventh chords, marking
 * (Bass, Bass). Equal chords pass, and so does a pair where exactly one chord has No5, since XOR
 * is true only when the No5 flags differ.
 */
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class SuccessiveRootPosition7thRule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 1 < 0 || index >= chords.Count)
            return null;

        var result = new CheckResult(chords[index - 1], chords[index], ErrorType.SuccessiveRootPosition7th);
        if (chords[index - 1].CompareTo(chords[index]) == 0)
            return result;
        
        if (!chords[index - 1].BaseChord.Properties.Seven || chords[index - 1].Inversion != Inversion.None 
                                                          || !chords[index].BaseChord.Properties.Seven
                                                          || chords[index].Inversion != Inversion.None)
            return result;

        if(chords[index-1].BaseChord.Properties.No5 ^ chords[index].BaseChord.Properties.No5)
            return result;
        
        result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));
        return result;
    }
}
