/*
 * Lists every SATB placement of a scale chord for a requested doubling. It first picks four note
 * names and adds or substitutes the doubled tone for triads and chords without a fifth. It then
 * permutes the upper three voices with the bass fixed and drops identical permutations. Finally it
 * tries octaves 1 to 7 for each voice, keeping placements where every voice is in range and not
 * below the voice beneath it. The stopwatch stops before the final de-duplication and sort.
 */
using Common.Diagnostics;
using MusicLib.Common;
using MusicLib.Extensions;
using MusicLib.Theory;
using MusicLib.Theory.Chords;
using MusicLib.Theory.VoiceLeading;

namespace MusicLib.Utilities;

public static class VoiceLeadingChordsGenerator
{
	public static List<VoiceLeadingChord> GenerateChords(ScaleChord baseChord, Doubling doubling)
	{
		var timer = AutoStopWatch.Start();

		ChordNote bass, tenor, alto, soprano;

		// Four-note chords use their notes as they are. With no5, any voice holding the fifth is
		// replaced by the doubled root or third; Fifth doubling throws because there is no fifth.
		if (baseChord.Chord.Properties.Triad is false)
		{
			if (baseChord.Chord.Properties.No5)
			{
				var fifth = baseChord.Chord[ChordNoteDegree.Fifth];
				var chordNote = doubling switch
				{
					Doubling.Root => baseChord.Chord[ChordNoteDegree.Root],
					Doubling.Third => baseChord.Chord[ChordNoteDegree.Third],
					_ => throw new ArgumentException(null, nameof(doubling))
				};

				// Notes[0] to Notes[3] are read directly, so this branch requires at least four
				// chord notes.
				bass = baseChord.Chord.Notes[0] != fifth ? baseChord.Chord.Notes[0] : chordNote;
				tenor = baseChord.Chord.Notes[1] != fifth ? baseChord.Chord.Notes[1] : chordNote;
				alto = baseChord.Chord.Notes[2] != fifth ? baseChord.Chord.Notes[2] : chordNote;
				soprano = baseChord.Chord.Notes[3] != fifth ? baseChord.Chord.Notes[3] : chordNote;
			}
			else
			{
				bass = baseChord.Chord.Notes[0];
				tenor = baseChord.Chord.Notes[1];
				alto = baseChord.Chord.Notes[2];
				soprano = baseChord.Chord.Notes[3];
			}
		}
		else
		{
			// Triads have three notes, so the soprano first receives the doubled tone, and the
			// permutations below move it to other voices.
			if (baseChord.Chord.Properties.No5)
			{
				var fifth = baseChord.Chord[ChordNoteDegree.Fifth];
				switch (doubling)
				{
					case Doubling.Root:
						bass = baseChord.Chord.Notes[0];
						tenor = baseChord.Chord.Notes[1] != fifth ? baseChord.Chord.Notes[1] : baseChord.Chord[ChordNoteDegree.Root];
						alto = baseChord.Chord.Notes[2] != fifth ? baseChord.Chord.Notes[2] : baseChord.Chord[ChordNoteDegree.Root];
						soprano = baseChord.Chord[ChordNoteDegree.Root];
						break;
					case Doubling.Third:
						bass = baseChord.Chord.Notes[0];
						tenor = baseChord.Chord.Notes[1] != fifth ? baseChord.Chord.Notes[1] : baseChord.Chord[ChordNoteDegree.Third];
						alto = baseChord.Chord.Notes[2] != fifth ? baseChord.Chord.Notes[2] : baseChord.Chord[ChordNoteDegree.Third];
						soprano = baseChord.Chord[ChordNoteDegree.Third];
						break;
					// With Fifth doubling and no fifth, any tenor or alto slot holding the fifth
					// becomes the third, and the soprano gets the root.
					case Doubling.Fifth:
						bass = baseChord.Chord.Notes[0];
						tenor = baseChord.Chord.Notes[1] != fifth ? baseChord.Chord.Notes[1] : baseChord.Chord[ChordNoteDegree.Third];
						alto = baseChord.Chord.Notes[2] != fifth ? baseChord.Chord.Notes[2] : baseChord.Chord[ChordNoteDegree.Third];
						soprano = baseChord.Chord[ChordNoteDegree.Root];
						break;
					default:
						throw new ArgumentException(null, nameof(doubling));
				}
			}
			else
			{
				var doubledNote = doubling switch
				{
					Doubling.Root => baseChord.Chord[ChordNoteDegree.Root],
					Doubling.Third => baseChord.Chord[ChordNoteDegree.Third],
					Doubling.Fifth => baseChord.Chord[ChordNoteDegree.Fifth],
					_ => throw new ArgumentException(null, nameof(doubling))
				};

				bass = baseChord.Chord.Notes[0];
				tenor = baseChord.Chord.Notes[1];
				alto = baseChord.Chord.Notes[2];
				soprano = doubledNote;
			}
		}

		// The bass is fixed, and these are the 3! = 6 orders of the three upper notes.
		var baseChords = new List<VoiceLeadingChord>
		{
			new (bass, tenor, alto, soprano, baseChord),
			new (bass, tenor, soprano, alto, baseChord),
			new (bass, soprano, tenor, alto, baseChord),
			new (bass, alto, tenor, soprano, baseChord),
			new (bass, alto, soprano, tenor, baseChord),
			new (bass, soprano, alto, tenor, baseChord),
		};

		// Identical permutations are removed before the octave search. For example, with the root
		// in both tenor and soprano, the six orders shrink to three.
		var differentNotesChords = baseChords.Distinct(new VoiceLeadingChordComparer()).Select(x => x.Notes);

		var allChords = new List<VoiceLeadingChord>();
		foreach (var notes in differentNotesChords)
		{
			// Each inner loop starts at the octave of the voice below as a shortcut. The >= checks
			// still enforce pitch order and allow unisons between adjacent voices.
			for (int bot = 1; bot <= 7; bot++)
			{
				var bassInPitch = notes[0];
				// A new note keeps the pitch, accidental and degree, and only the octave changes.
				bassInPitch = new ChordNote(bassInPitch.Pitch, bot, bassInPitch.Accidental, bassInPitch.Degree);
				if (bassInPitch.IsInRange(Voice.Bass))
				{
					for (int ten = bot; ten <= 7; ten++)
					{
						var tenorInPitch = notes[1];
						tenorInPitch = new ChordNote(tenorInPitch.Pitch, ten, tenorInPitch.Accidental, tenorInPitch.Degree);
						if (tenorInPitch >= bassInPitch && tenorInPitch.IsInRange(Voice.Tenor))
						{
							for (int alt = ten; alt <= 7; alt++)
							{
								var altoInPitch = notes[2];
								altoInPitch = new ChordNote(altoInPitch.Pitch, alt, altoInPitch.Accidental, altoInPitch.Degree);
								if (altoInPitch >= tenorInPitch && altoInPitch.IsInRange(Voice.Alto))
								{
									for (int to = alt; to <= 7; to++)
									{
										var sopranoInPitch = notes[3];
										sopranoInPitch = new ChordNote(sopranoInPitch.Pitch, to, sopranoInPitch.Accidental, sopranoInPitch.Degree);
										if (sopranoInPitch >= altoInPitch && sopranoInPitch.IsInRange(Voice.Soprano))
										{
											allChords.Add(new VoiceLeadingChord(bassInPitch, tenorInPitch, altoInPitch, sopranoInPitch, baseChord));
										}
									}
								}
							}
						}
					}
				}
			}
		}

		AutoStopWatch.Stop(timer, nameof(GenerateChords));

		var comparer = new VoiceLeadingChordComparer();
		// The final list has no duplicate voicings and is sorted by bass, then tenor, alto and
		// soprano, following the comparer.
		return allChords.Distinct(comparer).Order(comparer).ToList();
	}
}
