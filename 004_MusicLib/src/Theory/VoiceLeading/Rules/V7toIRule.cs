/*
 * Checks the resolution from a dominant seventh (degree 5 with a seventh) at index - 1 into a
 * tonic triad (degree 1) at index. It finds the voice holding the leading tone and expects it to
 * rise. Outside the soprano, a fall of a third is also accepted. When the leading tone rises and
 * the fifth is present, the voices holding scale degrees 2 and 4 must fall. Each offending voice
 * is added to the result's Voices.
 */
using MusicLib.Dictionaries.Scales;
using MusicLib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class V7toIRule : IChordRule
{
    #region Methods

    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        // There is no previous chord at index 0, so the rule returns null instead of a result.
        if (index - 1 < 0 || index >= chords.Count)
        {
            return null;
        }

        var check = new CheckResult(chords[index - 1], chords[index], ErrorType.V7toI);

        if (chords[index - 1].Degree != 5 || !chords[index - 1].IsSeven || (chords[index].Degree != 1) || !chords[index].IsTriad)
        {
            return check;
        }

        var tonic = chords[index - 1].ScaleChord.Scale.Tonic;
        // The leading tone is matched two ways: a minor second below the tonic, or the scale's
        // seventh degree (index 6, zero-based). These two can differ when the seventh degree lies
        // a whole tone below the tonic.
        var leadingTone = tonic.StepDown();
        var seventDeg = chords[index - 1].ScaleChord.Scale[6];
        // Undefined when no voice holds the tonic's step-down note or the seventh scale degree, as
        // in a sus chord or a secondary V7/V, which have no leading tone of this scale to resolve.
        var leadingVoiceKind = _voiceKinds.FirstOrDefault(x => chords[index - 1][x].Pitch == leadingTone.Pitch && chords[index - 1][x].Accidental == leadingTone.Accidental ||
        chords[index - 1][x].Pitch == seventDeg.Pitch && chords[index - 1][x].Accidental == seventDeg.Accidental);
        if (leadingVoiceKind == VoiceKind.Undefined)
            return check;

        // A leading tone that does not rise is excused only outside the soprano, and only when it
        // falls by a third. A repeated note or any other fall flags that voice.
        bool leadingUp = chords[index - 1][leadingVoiceKind] < chords[index][leadingVoiceKind];
        if (!leadingUp &&
            !(leadingVoiceKind != VoiceKind.Soprano && chords[index - 1][leadingVoiceKind] > chords[index][leadingVoiceKind] &&
                    Interval.Identify(chords[index - 1][leadingVoiceKind], chords[index][leadingVoiceKind]).Number == 3
            )
        )
        {
            check.Voices.Add(new(leadingVoiceKind, leadingVoiceKind));
        }

        // If the leading tone does not rise, or the V7 has No5, the degree 2 and degree 4 checks
        // are skipped.
        if (!leadingUp || chords[index - 1].BaseChord.Properties.No5)
        {
            return check;
        }

        var supertonic = chords[index - 1].ScaleChord.Scale[1];
        // First throws InvalidOperationException if no voice of the dominant holds the supertonic.
        var supertonicVoiceKind = _voiceKinds.First(x => chords[index - 1][x].Pitch == supertonic.Pitch &&
                                        chords[index - 1][x].Accidental == supertonic.Accidental);
        // The supertonic must fall; a held or rising note flags its voice.
        if (chords[index - 1][supertonicVoiceKind] <= chords[index][supertonicVoiceKind])
        {
            check.Voices.Add(new(supertonicVoiceKind, supertonicVoiceKind));
        }

        var subdominant = chords[index - 1].ScaleChord.Scale[3];
        var subdominantVoiceKind = _voiceKinds.First(x => chords[index - 1][x].Pitch == subdominant.Pitch &&
                                        chords[index - 1][x].Accidental == subdominant.Accidental);
        // Scale degree 4 is the seventh of V7 and must fall; a held or rising note flags its
        // voice.
        if (chords[index - 1][subdominantVoiceKind] <= chords[index][subdominantVoiceKind])
        {
            check.Voices.Add(new(subdominantVoiceKind, subdominantVoiceKind));
        }

        return check;
    }

    /// <summary>
    /// The order sets search priority: when several voices match, the upper one in this list is
    /// used.
    /// </summary>
    private static readonly VoiceKind[] _voiceKinds = [VoiceKind.Soprano, VoiceKind.Alto, VoiceKind.Tenor, VoiceKind.Bass];

    #endregion
}
