using MusicLib.Theory.Chords;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class DimVII7Rule : IChordRule
{
    private static readonly VoiceKind[] _voiceKinds =
    [
        VoiceKind.Soprano,
        VoiceKind.Alto,
        VoiceKind.Tenor,
        VoiceKind.Bass
    ];

    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 1 < 0 || index >= chords.Count)
        {
            return null;
        }

        CheckResult result = new (chords[index - 1], chords[index], ErrorType.DimVII7);

        // Applies only when the first chord is a diminished or half-diminished seventh on degree
        // 7; a secondary chord's Degree is the degree it leads to, not its own.
        if ((chords[index - 1].ChordType != ChordType.DiminishedSeventh &&
             chords[index - 1].ChordType != ChordType.HalfDiminishedSeventh) ||
            chords[index - 1].Degree != 7 || chords[index - 1].SecondaryType != SecondaryChordType.None)
        {
            return result;
        }

        // The leading note (third of the chord) must resolve up by step
        var leadingNote = _voiceKinds.First(
            x => chords[index - 1][x].Degree == ChordNoteDegree.Third);

        // Voice order runs soprano to bass, so this skips voicings where the seventh sits in a
        // higher voice than the third.
        if (_voiceKinds.First(
            x => chords[index - 1][x].Degree == ChordNoteDegree.Seventh) < leadingNote)
        {
            return result;
        }

        var interval = Interval.Identify(chords[index - 1][leadingNote], chords[index][leadingNote]);
        // Fails when the third does not rise, or rises more than a second.
        if (chords[index - 1][leadingNote] >= chords[index][leadingNote] || interval.Number > 2)
        {
            result.Voices.Add((leadingNote, leadingNote));
        }

        // Seventh degree resolves to the tonic,
        // fourth degree resolves down to the third,
        // sixth degree resolves down to the fifth.

        var resolveToNote = chords[index - 1].ScaleChord.Scale.LeadingTone;
        // Index 0 of the second chord's scale, so a change of key resolves to the new tonic.
        var resolvedNote = chords[index].ScaleChord.Scale[0];
        var voice = _voiceKinds.First(
            x => chords[index - 1][x].Pitch == resolveToNote.Pitch &&
                 chords[index - 1][x].Accidental == resolveToNote.Accidental);

        if (chords[index][voice].Pitch != resolvedNote.Pitch ||
            chords[index][voice].Accidental != resolvedNote.Accidental)
        {
            result.Voices.Add((voice, voice));
        }

        // Scale[2] and Scale[3] are the third and fourth degrees: the voice on the fourth must
        // move to the third. A chord without its fifth (No5) has no fourth degree: Undefined.
        resolveToNote = chords[index - 1].ScaleChord.Scale[2];
        resolvedNote = chords[index - 1].ScaleChord.Scale[3];
        voice = _voiceKinds.FirstOrDefault(
            x => chords[index - 1][x].Pitch == resolvedNote.Pitch &&
                 chords[index - 1][x].Accidental == resolvedNote.Accidental);

        if (voice != VoiceKind.Undefined && (chords[index][voice].Pitch != resolveToNote.Pitch ||
            chords[index][voice].Accidental != resolveToNote.Accidental))
        {
            result.Voices.Add((voice, voice));
        }

        // Scale[4] and Scale[5] are the fifth and sixth degrees: the voice on the sixth must move
        // to the fifth.
        resolveToNote = chords[index - 1].ScaleChord.Scale[4];
        resolvedNote = chords[index - 1].ScaleChord.Scale[5];
        voice = _voiceKinds.First(
            x => chords[index - 1][x].Pitch == resolvedNote.Pitch &&
                 chords[index - 1][x].Accidental == resolvedNote.Accidental);

        if (chords[index][voice].Pitch != resolveToNote.Pitch ||
            chords[index][voice].Accidental != resolveToNote.Accidental)
        {
            result.Voices.Add((voice, voice));
        }

        return result;
    }
}
