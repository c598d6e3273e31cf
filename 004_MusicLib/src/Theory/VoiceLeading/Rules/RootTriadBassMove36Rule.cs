/*
 * Judges the bass moving a third or sixth between two root-position triads. It measures the tenor,
 * alto and soprano moves, counts held notes, augmented unisons and seconds, and accepts a few
 * common-tone patterns. The pattern depends on whether the chords share a scale and whether either
 * is sus. Any other pair gets (Bass, Bass).
 */
using MusicLib.Extensions;
using MusicLib.Theory.Chords;
using MusicLib.Utilities;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class RootTriadBassMove36Rule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 1 < 0 || index >= chords.Count)
            return null;
        
        var result = new CheckResult(chords[index - 1], chords[index], ErrorType.TriadBassMove36);

        if (!chords[index - 1].IsTriad || !chords[index].IsTriad)
            return result;

        if(chords[index-1].Bass.Degree!=ChordNoteDegree.Root 
            || chords[index].Bass.Degree!=ChordNoteDegree.Root)
            return result;
        
        var bassInterval = Interval.Identify(chords[index - 1].Bass, chords[index].Bass);
        // Only thirds and sixths are judged. Other bass moves pass.
        if (bassInterval.Number != 3 && bassInterval.Number != 6)
            return result;
        
        // check gravity in chords
        var sameScale = chords[index - 1].ScaleChord.Scale == chords[index].ScaleChord.Scale &&
                        (chords[index - 1].ScaleChord.SecondaryType == SecondaryChordType.None ||
                         chords[index].ScaleChord.SecondaryType == SecondaryChordType.None);
        var isSus = chords[index - 1].ScaleChord.Chord.Properties.Sus2 || chords[index - 1].ScaleChord.Chord.Properties.Sus4
                    || chords[index].ScaleChord.Chord.Properties.Sus2 || chords[index].ScaleChord.Chord.Properties.Sus4;
        
        var intervals = new List<Interval>
        {
            Interval.Identify(chords[index - 1].Tenor, chords[index].Tenor),
            Interval.Identify(chords[index - 1].Alto, chords[index].Alto),
            Interval.Identify(chords[index - 1].Soprano, chords[index].Soprano),
        };
        // Only the counts of these lists are used, so which upper voice produced which interval
        // does not matter.
        var notMoved = intervals.Where(x => x.Semitones == 0).ToList();
        var a1Intervals = intervals.Where(x => x.Quality == IntervalQuality.Augmented && x.Number == 1).ToList();
        var m2Intervals = intervals.Where(x => x.Number == 2).ToList();
        
        // && binds tighter than ||. Same scale needs two held notes. Different scales need one
        // held note plus one chromatic change (augmented unison). A sus chord needs one held note
        // and two seconds.
        var commonTones = sameScale && notMoved.Count == 2 ||
                          (!sameScale && notMoved.Count == 1 && a1Intervals.Count == 1) ||
                          (isSus && notMoved.Count == 1 && m2Intervals.Count == 2);

        // Example: C-E-G to A-C-E in one scale keeps two notes and moves G to A by 2 semitones,
        // which gives notMoved 2 and one step, so the pair passes.
        if (commonTones && !isSus && m2Intervals.Count(x => x.Semitones == 2 || x.Semitones == 1) == 1)
            return result;
        if (commonTones && isSus && m2Intervals.Count(x => x.Semitones == 2 || x.Semitones == 1) == 2)
            return result;
        // Two held notes with one augmented unison pass whatever the scales.
        if (notMoved.Count == 2 && a1Intervals.Count == 1)
            return result;
        // Across scales, the pair passes when no upper voice moves more than a second.
        if (!sameScale && intervals.Count(x => x.Number > 2) == 0)
            return result;

        result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));
        return result;
    }
}
