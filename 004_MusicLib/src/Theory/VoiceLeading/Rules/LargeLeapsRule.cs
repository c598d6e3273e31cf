/*
 * Looks at three consecutive chords, so it needs index of at least 2. For each voice, a leap from
 * chord index-2 to index-1 that is diminished or larger than a fourth must be followed by motion
 * in the opposite direction. Otherwise that voice is flagged. The result records chords index-1
 * and index.
 */
namespace MusicLib.Theory.VoiceLeading.Rules;

public class LargeLeapsRule : IChordRule
{
    private static readonly VoiceKind[] _voicekinds =
    [
        VoiceKind.Bass,
        VoiceKind.Tenor,
        VoiceKind.Alto,
        VoiceKind.Soprano,
    ];

    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 2 < 0 || index >= chords.Count)
        {
            return null;
        }

        CheckResult result = new (chords[index - 1], chords[index], ErrorType.LargeLeaps);

        foreach (var voice in _voicekinds)
        {
            var interval = Interval.Identify(chords[index - 2][voice], chords[index - 1][voice]);

            if (interval.Quality == IntervalQuality.Diminished
                || interval.Number > 4)
            {
                // Direction changes
                if ((chords[index - 2][voice] < chords[index - 1][voice] &&
                     chords[index - 1][voice] > chords[index][voice]) ||
                    (chords[index - 2][voice] > chords[index - 1][voice] &&
                     chords[index - 1][voice] < chords[index][voice]))
                {
                    continue;
                }

                result.Voices.Add((voice, voice));
            }
        }

        return result;
    }
}
