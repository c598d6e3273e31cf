/*
 * Judges the bass moving by a second between two root-position triads. Deceptive cadences get
 * their own test, based on how the third resolves and on contrary motion. Every other pair passes
 * only when the upper voices move against the bass. Strict contrary motion is required inside one
 * scale without sus chords, and held notes are allowed otherwise. Pairs that fail are marked
 * (Bass, Bass).
 */
using MusicLib.Extensions;
using MusicLib.Theory.Chords;
using MusicLib.Utilities;

namespace MusicLib.Theory.VoiceLeading.Rules;

public class RootTriadBassMove2Rule : IChordRule
{
    public CheckResult? Check(List<VoiceLeadingChord> chords, int index)
    {
        if (index - 1 < 0 || index >= chords.Count)
            return null;
        
        var result = new CheckResult(chords[index - 1], chords[index], ErrorType.TriadBassMove2);

        if (!chords[index - 1].IsTriad || !chords[index].IsTriad)
            return result;

        if(chords[index-1].Bass.Degree!=ChordNoteDegree.Root 
            || chords[index].Bass.Degree!=ChordNoteDegree.Root)
            return result;
        
        // check gravity in chords
        var sameScale = chords[index - 1].ScaleChord.Scale == chords[index].ScaleChord.Scale &&
                        (chords[index - 1].ScaleChord.SecondaryType == SecondaryChordType.None ||
                         chords[index].ScaleChord.SecondaryType == SecondaryChordType.None);
        var isSus = chords[index - 1].ScaleChord.Chord.Properties.Sus2 || chords[index - 1].ScaleChord.Chord.Properties.Sus4
                    || chords[index].ScaleChord.Chord.Properties.Sus2 || chords[index].ScaleChord.Chord.Properties.Sus4;
        
        // excluded from rule
        var bassInterval = Interval.Identify(chords[index - 1].Bass, chords[index].Bass);
        // Only a second between the basses is judged. Any other bass move returns an empty result,
        // even though sameScale and isSus were already computed.
        if (bassInterval.Number != 2)
            return result;

        if (ChordHelper.IsDeceptiveCadence(chords[index - 1], chords[index]))
        {
            var chord1 = chords[index - 1].BaseChord;
            var chord2 = chords[index].BaseChord;
            // The deceptive-cadence branch needs both base chords to be plain triads. Otherwise
            // the pair passes.
            if (!chord1.Properties.Triad || !chord2.Properties.Triad)
                return result;
            
            var exceptIndexes = new List<int>();
            var thirdIndex = 0;
            // Position 0 is skipped. Each later position goes either to thirdIndex or to
            // exceptIndexes, which must all move against the bass. If the third is doubled, the
            // last position holding it becomes thirdIndex, and the earlier ones are in neither
            // group.
            for (var i = 1; i < chords[index - 1].Notes.Count; i++)
            {
                if (chords[index - 1].Notes[i].Degree == ChordNoteDegree.Third) 
                    thirdIndex = i;
                else
                    exceptIndexes.Add(i);
            }

            var third1 = chords[index - 1].Notes[thirdIndex];
            // third2 is whatever note sits at the same position in the next chord, not necessarily
            // that chord's third.
            var third2 = chords[index].Notes[thirdIndex];
            bassInterval = Interval.Identify(third1, third2);
            // A step means 1 or 2 semitones, so a minor or major second.
            var thirdByStep = bassInterval.Semitones == 2 || bassInterval.Semitones == 1;
            // Every non-third position must move strictly opposite to the bass. For example, a
            // bass rising C to D needs each of those notes to fall.
            var contraryMotion = (chords[index - 1].Bass < chords[index].Bass &&
                                  exceptIndexes.All(x => chords[index - 1].Notes[x] > chords[index].Notes[x])) ||
                                 (chords[index - 1].Bass > chords[index].Bass &&
                                  exceptIndexes.All(x => chords[index - 1].Notes[x] < chords[index].Notes[x]));

            bool resolved;
            // Minor to major requires the third to rise by step with contrary motion. In other
            // cases this applies only when the soprano held the third, and contrary motion alone
            // is enough otherwise.
            if ((chord1.ChordType == ChordType.MinorTriad || chord1.ChordType == ChordType.MinorSeventh) &&
                (chord2.ChordType == ChordType.MajorTriad || chord2.ChordType == ChordType.MajorSeventh))
                resolved = third1 < third2 && thirdByStep && contraryMotion;
            else
                resolved = (chords[index - 1].Soprano == third1 && third1 < third2 && thirdByStep && contraryMotion) ||
                           (chords[index - 1].Soprano != third1 && contraryMotion);

            if (!resolved)
                result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));
            return result;
        }

        // M range
        if (sameScale && !isSus && (
                (chords[index - 1].Bass > chords[index].Bass && chords[index - 1].Tenor < chords[index].Tenor && chords[index - 1].Alto < chords[index].Alto
                                                              && chords[index - 1].Soprano < chords[index].Soprano) ||
                (chords[index - 1].Bass < chords[index].Bass && chords[index - 1].Tenor > chords[index].Tenor && chords[index - 1].Alto > chords[index].Alto
                                                              && chords[index - 1].Soprano > chords[index].Soprano)))
            return result;
        
        // m range
        if ((!sameScale || isSus) && (
                (chords[index - 1].Bass >= chords[index].Bass && chords[index - 1].Tenor <= chords[index].Tenor && chords[index - 1].Alto <= chords[index].Alto
                                                              && chords[index - 1].Soprano <= chords[index].Soprano) ||
                (chords[index - 1].Bass <= chords[index].Bass && chords[index - 1].Tenor >= chords[index].Tenor && chords[index - 1].Alto >= chords[index].Alto
                                                              && chords[index - 1].Soprano >= chords[index].Soprano)))
            return result;

        // This is reached when the upper voices did not all oppose the bass. Same-scale, non-sus
        // pairs need strict opposite motion in tenor, alto and soprano. Other pairs accept held
        // notes (<= and >=). So a bass rising C to D with the soprano held passes only in the
        // second case.
        result.Voices.Add((VoiceKind.Bass, VoiceKind.Bass));
        return result;
    }
}
