/*
 * Checks a move from a triad to a seventh chord. The voice that carries the seventh in the second
 * chord must either keep its note from the first chord or reach it by one or two semitones, or by
 * an interval numbered 3. Otherwise that voice is flagged. Returns null when there is no previous
 * chord. Chord pairs outside the triad-to-seventh case return an empty result.
 */
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class ApproachSevenRule : IChordRule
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

        CheckResult result = new (chords[index - 1], chords[index], ErrorType.ApproachSevenChord);

        // Only apply the rule to triad -> seven chords.
        if (!chords[index - 1].BaseChord.Properties.Triad ||
            !chords[index].BaseChord.Properties.Seven)
        {
            return result;
        }

        // Scans from bass up for the first voice whose pitch and accidental match the chord's
        // seventh; First throws if no voice holds it.
        var voice = _voicekinds.First(
            x => chords[index][x].Pitch == chords[index].BaseChord[ChordNoteDegree.Seventh].Pitch &&
                 chords[index][x].Accidental == chords[index].BaseChord[ChordNoteDegree.Seventh].Accidental);

        // Don't apply the rule if seventh is preserved.
        if (chords[index - 1][voice] == chords[index][voice])
        {
            return result;
        }

        var interval = Interval.Identify(chords[index - 1][voice], chords[index][voice]);

        // Don't apply the rule if seventh has done a proper step.
        if (interval.Semitones == 2 ||
            interval.Semitones == 1 ||
            interval.Number == 3)
        {
            return result;
        }

        // Reached only by a leap of another size, such as a fourth.
        result.Voices.Add((voice, voice));

        return result;
    }
}
