using MusicLib.Theory.Chords;
using MusicLib.Utilities;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class SeventhGeneralRule : IChordRule
{
    private static readonly VoiceKind[] _voicekinds = [VoiceKind.Bass, VoiceKind.Tenor, VoiceKind.Alto, VoiceKind.Soprano];

    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 1 < 0 || index >= chords.Count)
            return null;
        
        var result = new CheckResult(chords[index - 1], chords[index], ErrorType.SeventhGeneral);

        // Only a previous chord with a seventh is judged.
        if (!chords[index-1].BaseChord.Properties.Seven)
            return result;

        if (chords[index - 1].CompareTo(chords[index]) == 0)
            return result;

        // Secondary seventh chords are left to SecondarySeventhDownByStep.
        if (chords[index - 1].ScaleChord.SecondaryType != SecondaryChordType.None)
            return result;
        
        var sameScale = chords[index - 1].ScaleChord.Scale == chords[index].ScaleChord.Scale;
        var otherScale = !sameScale && chords[index - 1].ScaleChord.SecondaryType == SecondaryChordType.None;

        // This is the first voice from bass up matching the seventh. First throws
        // InvalidOperationException if none does.
        var seventVoice = _voicekinds.First(x => chords[index-1][x].Pitch == chords[index-1].BaseChord[ChordNoteDegree.Seventh].Pitch
                                                 && chords[index-1][x].Accidental == chords[index-1].BaseChord[ChordNoteDegree.Seventh].Accidental);

        var interval = Interval.Identify(chords[index-1][seventVoice], chords[index][seventVoice]);
        var seventDownOne = chords[index][seventVoice] < chords[index - 1][seventVoice] &&
                             (interval.Semitones == 2 || interval.Semitones == 1);
        // seventUpOne holds when the seventh rises by step, 1 or 2 semitones.
        var seventUpOne = chords[index][seventVoice] > chords[index - 1][seventVoice] &&
                          (interval.Semitones == 2 || interval.Semitones == 1);
        // This compares whole notes, so a change of octave also counts as a move.
        var seventMoves = chords[index][seventVoice] != chords[index - 1][seventVoice];

        var exclude45S7 = chords[index - 1].Inversion == Inversion.Second && chords[index - 1].Degree == 5 &&
                          chords[index].IsTriad &&
                          chords[index].Degree == 1 && chords[index].Inversion == Inversion.First;
        
        if ((sameScale && exclude45S7 && !seventUpOne) ||
            (sameScale && !exclude45S7 && !seventDownOne) ||
            (otherScale && seventMoves && !seventDownOne))
            result.Voices.Add((seventVoice, seventVoice));

        return result;
    }
}
