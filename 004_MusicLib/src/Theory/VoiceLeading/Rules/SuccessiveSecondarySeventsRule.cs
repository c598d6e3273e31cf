/*
 * Checks a chain of two root-position secondary seventh chords. The voice holding the previous
 * chord's third must become the next chord's seventh and fall by 1 or 2 semitones. When it does
 * not, that voice gets a pair under SuccessiveSecondarySevents.
 */
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class SuccessiveSecondarySeventsRule : IChordRule
{
    private static readonly VoiceKind[] _voiceKinds = [VoiceKind.Bass, VoiceKind.Tenor, VoiceKind.Alto, VoiceKind.Soprano];

    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 1 < 0 || index >= chords.Count)
            return null;

        var result = new CheckResult(chords[index - 1], chords[index], ErrorType.SuccessiveSecondarySevents);

        // Both chords must be secondary, both must be sevenths, and both basses must be roots.
        // Otherwise the pair passes.
        if (chords[index - 1].ScaleChord.SecondaryType == SecondaryChordType.None ||
            chords[index].ScaleChord.SecondaryType == SecondaryChordType.None)
            return result;
        
        if (!chords[index-1].IsSeven || !chords[index].IsSeven)
            return result;
        
        if(chords[index-1].Bass.Degree!=ChordNoteDegree.Root 
            || chords[index].Bass.Degree!=ChordNoteDegree.Root)
            return result;

        // This is the first voice from bass up matching the previous third. First throws
        // InvalidOperationException if none does.
        var thirdVoice = _voiceKinds.First(x => chords[index-1][x].Pitch == chords[index-1].BaseChord[ChordNoteDegree.Third].Pitch
                                                 && chords[index-1][x].Accidental == chords[index-1].BaseChord[ChordNoteDegree.Third].Accidental);

        // Landing on any degree other than the seventh is flagged at once, without measuring the
        // step.
        if (chords[index][thirdVoice].Degree != ChordNoteDegree.Seventh)
        {
            result.Voices.Add((thirdVoice, thirdVoice));
            return result;
        }
        var interval = Interval.Identify(chords[index-1][thirdVoice], chords[index][thirdVoice]);
        // Example: B falling to B flat (1 semitone) passes, while a held or rising note is
        // flagged.
        if (!(chords[index][thirdVoice] < chords[index-1][thirdVoice] &&
              (interval.Semitones == 2 || interval.Semitones == 1)))
        {
            result.Voices.Add((thirdVoice, thirdVoice));
        }

        return result;
    }
}
