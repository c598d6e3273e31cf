/*
 * For a single first-inversion diminished triad, requires the third to sound in at least two
 * voices, and reports a shortfall on the bass pair. Any other chord returns an empty result.
 */
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class FirstInversionTriadDimDoublingRule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index < 0 || index >= chords.Count)
        {
            return null;
        }

        CheckResult result = new (chords[index], ErrorType.FirstInversionDimDoubling);

        if (!chords[index].IsTriad ||
            chords[index].Inversion != Inversion.First)
        {
            return result;
        }

        if (chords[index].ChordType == ChordType.DiminishedTriad)
        {
            var third = chords[index].BaseChord[ChordNoteDegree.Third];
            var thirdCount = chords[index].Notes.Count(
                x => x.Pitch == third.Pitch && x.Accidental == third.Accidental);

            // For example, a third held by only one voice gives a count of 1 and is flagged.
            if (thirdCount < 2)
            {
                result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));
            }
        }

        return result;
    }
}
