/*
 * Flags any voice that moves by an augmented interval between two consecutive chords. Within one
 * scale, every augmented interval is an error. Across different scales, an augmented prime is
 * allowed, but any other augmented interval is still flagged. Returns null when there is no
 * previous chord.
 */
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class AugmentedIntervalRule : IChordRule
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
        if (index - 1 < 0 || index >= chords.Count)
        {
            return null;
        }

        CheckResult result = new (chords[index - 1], chords[index], ErrorType.AugmentedInterval);

        // Scale equality compares notes, Chroma, Length and Tonic, so two chords sharing a tonic
        // but using differently built scales count as different scales.
        var sameScale = chords[index - 1].ScaleChord.Scale == chords[index].ScaleChord.Scale;

        // Allow 7 -> 7 ... Cb7, Bb7 with same bass anyway.
        if (chords[index - 1].ScaleChord.SecondaryType != SecondaryChordType.None &&
            chords[index].ScaleChord.SecondaryType != SecondaryChordType.None &&
            chords[index - 1].IsSeven &&
            chords[index].IsSeven &&
            (chords[index - 1].Bass.Degree == ChordNoteDegree.Root ||
            chords[index].Bass.Degree == ChordNoteDegree.Root))
        {
            // Treating the pair as a change of scale lets an augmented prime, such as a semitone
            // shift of the same letter, pass between two secondary seventh chords.
            sameScale = false;
        }

        foreach (var voice in _voicekinds)
        {
            // Each voice is compared only with itself in the next chord.
            var interval = Interval.Identify(chords[index - 1][voice], chords[index][voice]);

            // First check for augmented intervals.
            if (interval.Quality == IntervalQuality.Augmented)
            {
                // Error within the same scale, or across scales unless
                // it is an augmented prime
                if (sameScale || !sameScale && interval.Number != 1)
                {
                    result.Voices.Add((voice, voice));
                }
            }
        }

        return result;
    }
}
