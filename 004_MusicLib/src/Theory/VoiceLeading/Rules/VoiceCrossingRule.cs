/*
 * Flags voice crossing within one chord by comparing each adjacent pair from the bass up. The
 * lower and upper voices are added whenever the lower voice sounds above the upper one; equal
 * notes and non-adjacent pairs are not flagged.
 */
namespace MusicLib.Theory.VoiceLeading.Rules;

public class VoiceCrossingRule : IChordRule
{
    #region Methods

    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        // An index outside the list returns null instead of a result.
        if (index < 0 || index >= chords.Count)
        {
            return null;
        }

        var check = new CheckResult(chords[index], ErrorType.VoiceCrossing);

        if (chords[index].Bass > chords[index].Tenor) 
        {
            check.Voices.Add(new(VoiceKind.Bass, VoiceKind.Tenor));
        }
        if (chords[index].Tenor > chords[index].Alto)
        {
            check.Voices.Add(new(VoiceKind.Tenor, VoiceKind.Alto));
        }

        if (chords[index].Alto > chords[index].Soprano)
        {
            check.Voices.Add(new(VoiceKind.Alto, VoiceKind.Soprano));
        }

        return check;
    }

    #endregion
}
