/*
 * Checks a second-inversion triad for a doubled fifth, looking at one chord. Non-triads and other
 * inversions pass, as does a fifth equal to the scale's leading tone. Otherwise the chord gets
 * (Bass, Bass) when fewer than two notes match the fifth's pitch and accidental.
 */
using MusicLib.Extensions;
using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class SecondTriadDoublingRule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index < 0 || index >= chords.Count)
            return null;

        var result = new CheckResult(chords[index], ErrorType.SecondInversionDoubling);
        
        if (!chords[index].IsTriad || chords[index].Inversion != Inversion.Second) 
            return result;
        
        var bass = chords[index].BaseChord[ChordNoteDegree.Fifth];
        // With no leading tone, the lifted comparisons are false, so the doubling test still runs.
        if (chords[index].ScaleChord.Scale.LeadingTone?.Pitch == bass.Pitch && chords[index].ScaleChord.Scale.LeadingTone?.Accidental == bass.Accidental)
            return result;

        if (chords[index].Notes.Count(x => x.Pitch == bass.Pitch && x.Accidental == bass.Accidental) < 2)
            result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));
        return result;
    }
}
