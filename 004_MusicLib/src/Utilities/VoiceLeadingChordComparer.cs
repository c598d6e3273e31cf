/*
 * Compares four-voice chords only by their notes. Ordering is lexicographic from bass through
 * tenor and alto to soprano. Equality requires all four voices to match, and the hash is made for
 * use with Distinct.
 */
using System.Diagnostics.CodeAnalysis;
using MusicLib.Theory;

namespace MusicLib.Utilities
{
	public class VoiceLeadingChordComparer : IEqualityComparer<VoiceLeadingChord>, IComparer<VoiceLeadingChord>
	{
		/// <summary>
		/// A null chord sorts before any non-null one, and two nulls compare as equal.
		/// </summary>
		public int Compare(VoiceLeadingChord? x, VoiceLeadingChord? y)
		{
			if (x is null)
			{
				if (y is null)
					return 0; // Null == Null
				else
					return -1; // Null < Non-null
			}
			if (y is null)
				return 1; // Non-null > Null

			if (x.Bass < y.Bass)
			{
				return -1;
			}
			if (x.Bass > y.Bass)
			{
				return 1;
			}

			if (x.Tenor < y.Tenor)
			{
				return -1;
			}
			if (x.Tenor > y.Tenor)
			{
				return 1;
			}

			if (x.Alto < y.Alto)
			{
				return -1;
			}
			if (x.Alto > y.Alto)
			{
				return 1;
			}

			if (x.Soprano < y.Soprano)
			{
				return -1;
			}
			if (x.Soprano > y.Soprano)
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Unlike Compare, two nulls are not equal here, and a null never equals anything.
		/// </summary>
		public bool Equals(VoiceLeadingChord? x, VoiceLeadingChord? y)
		{
			return x is not null
				&& y is not null
				&& x.Bass == y.Bass
				&& x.Tenor == y.Tenor
				&& x.Alto == y.Alto
				&& x.Soprano == y.Soprano;
		}

		public int GetHashCode([DisallowNull] VoiceLeadingChord obj)
		{
			// The sum ignores which voice holds which note, so voicings that differ only in voice
			// order collide and are told apart by Equals.
			return obj.Bass.ChromaIndex + obj.Tenor.ChromaIndex + obj.Alto.ChromaIndex + obj.Soprano.ChromaIndex;
		}
	}
}
