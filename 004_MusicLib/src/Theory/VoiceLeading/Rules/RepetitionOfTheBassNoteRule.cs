/*
 * Flags a root-position chord that is repeated unchanged: when chords[index-1] has no inversion
 * and its bass, tenor, alto and soprano equal those of chords[index], the pair gets a (Bass, Bass)
 * entry under RepetitionOfTheBass.
 */
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class RepetitionOfTheBassNoteRule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        // Index 0 has no predecessor, so it returns null.
        if (index - 1 < 0 || index >= chords.Count)
            return null;

        var result = new CheckResult(chords[index - 1], chords[index], ErrorType.RepetitionOfTheBass);
        if (chords[index - 1].Inversion == Inversion.None && chords[index - 1].Bass == chords[index].Bass
                                                           && chords[index - 1].Tenor ==
                                                           chords[index].Tenor
                                                           && chords[index - 1].Alto == chords[index].Alto
                                                           && chords[index - 1].Soprano ==
                                                           chords[index].Soprano)
            result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));

        return result;
    }
}
