/*
 * Checks each of the four voices of one chord against that voice's safe range, adding an entry for
 * every voice that falls outside it. An index outside the list yields null instead of a result.
 */
namespace MusicLib.Theory.VoiceLeading.Rules;

public class VoiceRangeRule : IChordRule
{
    #region Methods

    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index < 0 || index >= chords.Count)
        {
            return null;
        }

        var check = new CheckResult(chords[index], ErrorType.VoiceOutOfRange);

        // Each voice is paired with itself because a range error concerns a single voice; the
        // checks are independent, so any or all four voices can be flagged.
        if (!Voice.Bass.Range.IsInSafeRange(chords[index].Bass))
        {
            check.Voices.Add(new(VoiceKind.Bass, VoiceKind.Bass));
        }

        if (!Voice.Tenor.Range.IsInSafeRange(chords[index].Tenor))
        {
            check.Voices.Add(new(VoiceKind.Tenor, VoiceKind.Tenor));
        }

        if (!Voice.Alto.Range.IsInSafeRange(chords[index].Alto))
        {
            check.Voices.Add(new(VoiceKind.Alto, VoiceKind.Alto));
        }

        if (!Voice.Soprano.Range.IsInSafeRange(chords[index].Soprano))
        {
            check.Voices.Add(new(VoiceKind.Soprano, VoiceKind.Soprano));
        }

        return check;
    }

    #endregion
}
