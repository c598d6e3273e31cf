/*
 * Judges the bass moving a fourth or fifth between two root-position triads. Upper-voice intervals
 * are computed once and tested against several accepted patterns: common-tone motion, similar
 * motion by seconds and thirds, a looser test across scales, and special sus2 and sus4 cases.
 * Anything else gets (Bass, Bass).
 */
using MusicLib.Extensions;
using MusicLib.Theory.Chords;
using MusicLib.Utilities;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class RootTriadBassMove45Rule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 1 < 0 || index >= chords.Count)
            return null;
        
        var result = new CheckResult(chords[index - 1], chords[index], ErrorType.TriadBassMove45);

        if (!chords[index - 1].IsTriad || !chords[index].IsTriad)
            return result;

        if(chords[index-1].Bass.Degree!=ChordNoteDegree.Root 
            || chords[index].Bass.Degree!=ChordNoteDegree.Root)
            return result;
        
        // excluded from rule
        var bassInterval = Interval.Identify(chords[index - 1].Bass, chords[index].Bass);
        // Only fourths and fifths are judged. Other bass moves pass.
        if (bassInterval.Number != 4 && bassInterval.Number != 5)
            return result;
        
        // check gravity in chords
        var sameScale = chords[index - 1].ScaleChord.Scale == chords[index].ScaleChord.Scale &&
                        (chords[index - 1].ScaleChord.SecondaryType == SecondaryChordType.None ||
                         chords[index].ScaleChord.SecondaryType == SecondaryChordType.None);
        var sus2InOne = chords[index - 1].ScaleChord.Chord.Properties.Sus2 || chords[index].ScaleChord.Chord.Properties.Sus2;
        var sus4InOne = chords[index - 1].ScaleChord.Chord.Properties.Sus4 || chords[index].ScaleChord.Chord.Properties.Sus4;
        var intervals = new List<Interval>
        {
            Interval.Identify(chords[index - 1].Tenor, chords[index].Tenor),
            Interval.Identify(chords[index - 1].Alto, chords[index].Alto),
            Interval.Identify(chords[index - 1].Soprano, chords[index].Soprano),
        };
        var notMoved = intervals.Where(x => x.Semitones == 0).ToList();
        var a1Intervals = intervals.Where(x => x.Quality == IntervalQuality.Augmented && x.Number == 1).ToList();

        // other is true for one held note, or, across scales, one augmented unison. otherIntervals
        // keeps the moves left after removing held and augmented-unison ones.
        var other = (notMoved.Count == 1 || (!sameScale && a1Intervals.Count == 1));
        var otherIntervals = intervals.Where(x => !notMoved.Contains(x) && !a1Intervals.Contains(x)).ToList();
        // Example: tenor E to F (1 semitone), alto G to A (2), soprano C held. One note is held
        // and the other two move by step, so the pair passes.
        if (other && otherIntervals.Count(x => x.Semitones == 2 || x.Semitones==1) == 2)
            return result;
        // All three upper voices moving strictly the same way, each by a second or third, pass.
        if (((chords[index-1].Tenor<chords[index].Tenor && chords[index - 1].Alto < chords[index].Alto && chords[index - 1].Soprano < chords[index].Soprano) ||
             (chords[index-1].Tenor>chords[index].Tenor && chords[index - 1].Alto > chords[index].Alto && chords[index - 1].Soprano > chords[index].Soprano))
            && intervals.Count(x=>x.Number==2 || x.Number==3)==3)
            return result;
        // Across scales, held notes are allowed in the shared direction, but every remaining move
        // must be a second or third.
        if (!sameScale && 
            ((chords[index-1].Tenor<=chords[index].Tenor && chords[index - 1].Alto <= chords[index].Alto && chords[index - 1].Soprano <= chords[index].Soprano) ||
             (chords[index-1].Tenor>=chords[index].Tenor && chords[index - 1].Alto >= chords[index].Alto && chords[index - 1].Soprano >= chords[index].Soprano))
            && otherIntervals.Count(x=>x.Number!= 2 && x.Number!=3) == 0)
                return result;
        
        // With sus2 in either chord, one held or chromatic voice and exactly two moves of a second
        // or third pass.
        if (sus2InOne && other && intervals.Count(x => x.Number == 2 || x.Number == 3) == 2)
            return result;
        // With sus4 in either chord, two held notes and exactly one second or third pass.
        if (sus4InOne && notMoved.Count == 2 && intervals.Count(x => x.Number == 2 || x.Number == 3) == 1)
            return result;
        
        result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));
        return result;
    }
}
