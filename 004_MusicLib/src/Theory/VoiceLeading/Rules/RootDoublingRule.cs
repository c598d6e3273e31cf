/*
 * Checks that a root-position triad doubles its root, looking at one chord. Deceptive cadences
 * into this chord pass, as do non-triads, inverted chords, and chords whose root matches the note
 * StepDown(false) gives from the scale tonic. Otherwise the chord gets (Bass, Bass) when fewer
 * than two of its notes share the root's pitch and accidental.
 */
using MusicLib.Extensions;
using MusicLib.Theory.Chords;
using MusicLib.Utilities;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class RootDoublingRule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        // Index 0 is still checked here. Only the deceptive-cadence test needs a predecessor, and
        // that test is guarded on its own.
        if (index < 0 || index >= chords.Count)
            return null;

        var result = new CheckResult(chords[index], ErrorType.DoubleRoot);
        
        if (index - 1 >= 0 && ChordHelper.IsDeceptiveCadence(chords[index - 1], chords[index])) return result;
        
        if (!chords[index].IsTriad || chords[index].Inversion != Inversion.None) 
            return result;
        
        var stepDown = chords[index].ScaleChord.Scale.Tonic.StepDown(false);
        var root = chords[index].BaseChord[ChordNoteDegree.Root];
        if (root.Pitch == stepDown.Pitch && root.Accidental == stepDown.Accidental)
            return result;

        if (chords[index].Notes.Count(x => x.Pitch == root.Pitch && x.Accidental == root.Accidental) >=2)
            return result;
        
        result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));
        return result;
    }
}
