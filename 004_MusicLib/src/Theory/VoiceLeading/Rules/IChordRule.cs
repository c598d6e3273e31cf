/*
 * Contract for a rule that checks the chord at a given index of a chord list.
 */
namespace MusicLib.Theory.VoiceLeading.Rules;

public interface IChordRule
{
    CheckResult Check(List<VoiceLeadingChord> chords, int index);
}
