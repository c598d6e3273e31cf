/*
 * Requires the seventh of a secondary seventh chord to resolve down by step. It takes the first
 * voice, bass to soprano, whose note matches the seventh's pitch and accidental in
 * chords[index-1]. That voice is flagged unless it falls by 1 or 2 semitones into chords[index].
 */
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class SecondarySeventhDownByStep : IChordRule
{
    private static readonly VoiceKind[] _voiceKinds = [VoiceKind.Bass, VoiceKind.Tenor, VoiceKind.Alto, VoiceKind.Soprano];

    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 1 < 0 || index >= chords.Count)
            return null;

        var result = new CheckResult(chords[index - 1], chords[index], ErrorType.SecondarySeventh);

        if (chords[index - 1].SecondaryType == SecondaryChordType.None || !chords[index-1].BaseChord.Properties.Seven)
            return result;
        
        var seven = chords[index-1].BaseChord;
        // First throws InvalidOperationException when no voice holds the seventh.
        var seventVoice = _voiceKinds.First(x => chords[index-1][x].Pitch == seven[ChordNoteDegree.Seventh].Pitch
                                                 && chords[index-1][x].Accidental == seven[ChordNoteDegree.Seventh].Accidental);

        var interval = Interval.Identify(chords[index-1][seventVoice], chords[index][seventVoice]);
        // Example: F to E (1 semitone down) passes, while F held or rising is flagged.
        if (!(chords[index][seventVoice] < chords[index-1][seventVoice] &&
              (interval.Semitones == 2 || interval.Semitones == 1)))
        {
            result.Voices.Add((seventVoice, seventVoice));
        }

        return result;
    }
}
