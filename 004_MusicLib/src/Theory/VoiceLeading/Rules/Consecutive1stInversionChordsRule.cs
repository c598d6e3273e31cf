/*
 * Flags two consecutive first-inversion triads on the bass pair. The exception is when one of them
 * doubles its third and the other does not. Returns null when there is no previous chord.
 */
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
        // Counts the voices holding the chord's third in any octave, matched by pitch and
        // accidental.
        var previousThirdCount = chords[index - 1].Notes.Count(
            x => x.Pitch == third.Pitch && x.Accidental == third.Accidental);

        third = chords[index].BaseChord[ChordNoteDegree.Third];
        var thirdCount = chords[index].Notes.Count(
            x => x.Pitch == third.Pitch && x.Accidental == third.Accidental);

        // For example, counts of 2 then 1 pass. Counts of 1 then 1, or 2 then 2, fall through and
        // are flagged.
        if ((previousThirdCount == 1 && thirdCount == 2) ||
            (previousThirdCount == 2 && thirdCount == 1))
        {
            return result;
        }

        result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));

        return result;
    }
}
