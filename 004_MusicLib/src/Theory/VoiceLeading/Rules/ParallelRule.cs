/*
 * Flags voice pairs that move in parallel from one listed interval to its partner between the
 * previous chord and the current one. The constructor turns each string pair into a pair of
 * Interval values once. Check then tests all six voice pairs of the two chords against every
 * reference pair, and returns a CheckResult with the error type given to the constructor.
 */
using MusicLib.Utilities;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class ParallelRule : IChordRule
{
    private readonly ErrorType _errorType;
    /// <summary>
    /// Each tuple is a before/after interval pair. Matching is symmetric, so (a, b) also catches a
    /// move from b to a.
    /// </summary>
    private readonly List<(Interval, Interval)> _refIntervals;

    public ParallelRule(List<(string, string)> intervals, ErrorType errorType)
    {
        this._refIntervals = new List<(Interval, Interval)>();
        foreach (var t in intervals)
        {
            var i = Interval.GetInterval(t.Item1);
            var i2 = Interval.GetInterval(t.Item2);
            _refIntervals.Add((i, i2));
        }

        this._errorType = errorType;
    }

    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        // A pair rule needs a previous chord, so index 0 or an out-of-range index gives null
        // rather than an empty result.
        if (index - 1 < 0 || index >= chords.Count)
            return null;

        var result = new CheckResult(chords[index - 1], chords[index], _errorType);
        foreach (var (first, second) in _refIntervals)
        {
            VoiceKind[] voiceKinds = [VoiceKind.Bass, VoiceKind.Tenor, VoiceKind.Alto, VoiceKind.Soprano];
            // Chords that compare equal return before any voice pair is added, because this test
            // runs on the first pass of the loop.
            if (chords[index - 1].CompareTo(chords[index]) == 0)
                return result;
                    
            // The j < k nesting gives six pairs, bass-tenor up to alto-soprano. Both voices must
            // strictly rise or both strictly fall, so a held note never counts as parallel.
            for (var j = 0; j < voiceKinds.Length - 1; j++)
            {
                for (var k = j + 1; k < voiceKinds.Length; k++)
                {
                    var before = Interval.IdentifySmall(chords[index - 1][voiceKinds[j]], chords[index - 1][voiceKinds[k]]);
                    var after = Interval.IdentifySmall(chords[index][voiceKinds[j]], chords[index][voiceKinds[k]]);
                    if ((before == first && after == second) || (before == second && after == first))
                        if ((chords[index - 1][voiceKinds[j]] < chords[index][voiceKinds[j]] &&
                             chords[index - 1][voiceKinds[k]] < chords[index][voiceKinds[k]]) ||
                            (chords[index - 1][voiceKinds[j]] > chords[index][voiceKinds[j]] &&
                             chords[index - 1][voiceKinds[k]] > chords[index][voiceKinds[k]]))
                        {
                            result.Voices.Add((voiceKinds[j], voiceKinds[k]));
                        }
                }
            }
        }

        return result;
    }
}
