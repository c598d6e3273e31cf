using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

/// <summary>
/// Flags a root-position chord that is followed by an identical voicing in all four voices.
/// </summary>
public class RepetitionOfTheBassNoteRule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 1 < 0 || index >= chords.Count)
            return null;

        var result = new CheckResult(chords[index - 1], chords[index], ErrorType.RepetitionOfTheBass);
        // Only the earlier chord has to be in root position, and each voice is compared as a Note.
        if (chords[index - 1].Inversion == Inversion.None && (Note)chords[index - 1].Bass == (Note)chords[index].Bass
                                                           && (Note)chords[index - 1].Tenor ==
                                                           (Note)chords[index].Tenor
                                                           && (Note)chords[index - 1].Alto == (Note)chords[index].Alto
                                                           && (Note)chords[index - 1].Soprano ==
                                                           (Note)chords[index].Soprano)
            result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));

        return result;
    }
}
