/*
 * For a single first-inversion triad that is not diminished, flags a doubled third on the bass
 * pair. The exception is when an adjacent first-inversion triad doubles its third a different
 * number of times. Both neighbours, when present and eligible, must match the count for the flag
 * to be set.
 */
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class FirstInversionTriadDoublingRule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index < 0 || index >= chords.Count)
        {
            return null;
        }

        CheckResult result = new (chords[index], ErrorType.FirstInversionDoubling);

        if (!chords[index].IsTriad ||
            chords[index].Inversion != Inversion.First)
        {
            return result;
        }

        // Diminished triads pass here and are judged by FirstInversionTriadDimDoublingRule
        // instead.
        if (chords[index].ChordType == ChordType.DiminishedTriad)
        {
            return result;
        }

        var third = chords[index].BaseChord[ChordNoteDegree.Third];
        var thirdCount = chords[index].Notes.Count(
            x => x.Pitch == third.Pitch && x.Accidental == third.Accidental);

        // A third in a single voice is the accepted case.
        if (thirdCount == 1)
        {
            return result;
        }

        // For example, a count of 2 here against 1 in the previous first-inversion triad passes at
        // once. Equal counts go on to the check of the next chord.
        if (index - 1 >= 0 && chords[index - 1].IsTriad &&
            chords[index - 1].Inversion == Inversion.First)
        {
            third = chords[index - 1].BaseChord[ChordNoteDegree.Third];
            var neighbourThirdCount = chords[index - 1].Notes.Count(
                x => x.Pitch == third.Pitch && x.Accidental == third.Accidental);

            // don't apply the rule if the neighbouring chord doubles the third differently.
            if (thirdCount != neighbourThirdCount)
            {
                return result;
            }
        }

        if (index + 1 <= chords.Count - 1 && chords[index + 1].IsTriad &&
            chords[index + 1].Inversion == Inversion.First)
        {
            third = chords[index + 1].BaseChord[ChordNoteDegree.Third];
            var neighbourThirdCount = chords[index + 1].Notes.Count(
                x => x.Pitch == third.Pitch && x.Accidental == third.Accidental);

            // don't apply the rule if the neighbouring chord doubles the third differently.
            if (thirdCount != neighbourThirdCount)
            {
                return result;
            }
        }

        result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));

        return result;
    }
}
