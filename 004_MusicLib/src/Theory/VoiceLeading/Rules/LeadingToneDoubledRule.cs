/*
 * Takes the note one step below the scale tonic as the leading tone and counts how many voices of
 * the chord hold it, by pitch and accidental. If more than one voice holds it, the first of them
 * from soprano down is flagged. A single doubling is reported once, not per voice.
 */
using MusicLib.Extensions;
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class LeadingToneDoubledRule : IChordRule
{
    private static readonly VoiceKind[] _voiceKinds =
    [
        VoiceKind.Soprano,
        VoiceKind.Alto,
        VoiceKind.Tenor,
        VoiceKind.Bass
    ];

    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index < 0 || index >= chords.Count)
        {
            return null;
        }

        CheckResult result = new CheckResult(chords[index], ErrorType.LeadingToneDoubled);

        // Leading tone must not be doubled
        var tonic = chords[index].ScaleChord.Scale.Tonic;
        var leadingTone = tonic.StepDown(false);

        var lcount = chords[index].Notes.Where(
            x => x.Pitch == leadingTone.Pitch && x.Accidental == leadingTone.Accidental).ToList();

        if (lcount.Count > 1)
        {
            // The order of _voiceKinds makes the highest doubled voice the one reported.
            var voice = _voiceKinds.First(
                x => chords[index][x].Pitch == leadingTone.Pitch &&
                     chords[index][x].Accidental == leadingTone.Accidental);
            result.Voices.Add((voice, voice));
        }

        return result;
    }
}
