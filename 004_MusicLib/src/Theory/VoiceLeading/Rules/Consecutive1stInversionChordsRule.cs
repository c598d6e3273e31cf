using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class Consecutive1stInversionChordsRule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 1 < 0 || index >= chords.Count)
        {
            return null;
        }

        CheckResult result = new (chords[index - 1], chords[index], ErrorType.Consecutive1stInversionChords);

        // Only consecutive first-inversion triads are checked.
        if (!chords[index - 1].IsTriad || !chords[index].IsTriad)
        {
            return result;
        }

        // Only applies to first inversion chords.
        if (chords[index - 1].Inversion != Inversion.First ||
            chords[index].Inversion != Inversion.First)
        {
            return result;
        }

        // Don't apply rule when exactly one of the two chords has a doubled third.
        var third = chords[index - 1].BaseChord[ChordNoteDegree.Third];
        var num1 = chords[index - 1].Notes.Count(
            x => x.Pitch == third.Pitch && x.Accidental == third.Accidental);

        third = chords[index].BaseChord[ChordNoteDegree.Third];
        var num2 = chords[index].Notes.Count(
            x => x.Pitch == third.Pitch && x.Accidental == third.Accidental);

        // Third doubled in exactly one of the two chords: not reported.
        if ((num1 == 1 && num2 == 2) ||
            (num1 == 2 && num2 == 1))
        {
            return result;
        }

        // Reports the pair through the bass voice.
        result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));

        return result;
    }
}
