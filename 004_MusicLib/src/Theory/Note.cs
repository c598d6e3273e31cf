/*
 * Models a musical note as an immutable pitch letter, accidental and octave, and builds one from a
 * chroma number or from text such as "eb3". Equality, hashing and every comparison operator use
 * the same three fields. Ordering checks octave first, then the Pitch enum value, then the
 * Accidental enum value, so notes that sound the same but are spelled differently are neither
 * equal nor ordered by sound.
 */
using System.Text.RegularExpressions;
using Common.Extensions;
using MusicLib.Common;
using MusicLib.Extensions;
using System;
using System.Reflection;

namespace MusicLib.Theory
{
    public partial class Note : ICloneable, IComparable<Note>
    {
        public Note(Pitch pitch, int octave = OctaveConstants.Default, Accidental accidental = Accidental.Natural)
        {
            // The range check runs before any field is set, so no Note can hold an out-of-range
            // octave; FromString and FromChroma rely on it to reject bad octaves.
            if (octave < OctaveConstants.Min || octave > OctaveConstants.Max)
                throw new ArgumentOutOfRangeException("Octave out of range"); ;
            
            Pitch = pitch;
            Accidental = accidental;
            Octave = octave;
        }
        public Accidental Accidental { get; }
        /// <summary>
        /// Computed through Chromatic on every access rather than stored.
        /// </summary>
        public int ChromaIndex => Chromatic.GetChromaIndex(this);
        public int Octave { get; }
        public Pitch Pitch { get; }

        public virtual object Clone()
        {
            return new Note(Pitch, Octave, Accidental);
        }
        /// <summary>
        /// A null argument sorts before any note; otherwise the result comes from the &lt; and ==
        /// operators, so sorting matches them.
        /// </summary>
        public int CompareTo(Note? other)
        {
            if (other == null)
                return 1;
            if (this < other) return -1;
            if (this == other) return 0;
            return 1;
        }
        public static Note FromChroma(int chroma, Accidental resolveUsingAccidental)
        {
            // Integer division splits the chroma, less the octave GetChromaIndex adds, e.g. 61
            // gives octave 4 and remainder 1. A chroma below 12 gives a negative octave, which the
            // constructor rejects.
            int octave = chroma / Chromatic.ChromaInOctave - 1;
            int chomadown = chroma % Chromatic.ChromaInOctave;
            // A remainder is a natural only when Pitch defines that number; the
            // resolveUsingAccidental argument is then ignored and the note is natural.
            if (Enum.IsDefined(typeof(Pitch), chomadown))
            {
                return new Note((Pitch)chomadown, octave);
            }
            // Otherwise Sharp spells the note from the pitch PitchExtensions.Floor returns and
            // Flat from Ceiling; any other accidental throws.
            if (resolveUsingAccidental == Accidental.Sharp)
                return new Note(PitchExtensions.Floor(chomadown), octave, Accidental.Sharp);
            if (resolveUsingAccidental == Accidental.Flat)
                return new Note(PitchExtensions.Ceiling(chomadown), octave, Accidental.Flat);
            throw new MusicLibException("Cannot creqate a note from chorma.");
        }
        public static Note FromString(string str)
        {
            // The whole string must match: one letter in either case, an optional accidental and
            // at most one octave digit. Because "bb" is tried before "b", "Cbb" takes the
            // two-character accidental.
            var m = NoteDefRegex().Match(str);
            if (!m.Success)
                throw new MusicLibException("Cannot convert string to Note.");

            // Group 1 is upper-cased because Enum.Parse is case-sensitive here, so "e" and "E"
            // parse alike.
            Pitch p = (Pitch)Enum.Parse(typeof(Pitch), m.Groups[1].Value.ToUpper());
            int octave = OctaveConstants.Default;
            if (!string.IsNullOrEmpty(m.Groups[3].Value))
                octave=int.Parse(m.Groups[3].Value);
            Accidental a = Accidental.Natural;
            // Group 2 is matched against the Accidental description texts, the same texts that
            // ToString prints.
            if (!string.IsNullOrEmpty(m.Groups[2].Value))
                a = m.Groups[2].Value.GetEnumByDescription<Accidental>();

            return new Note(p, octave, a);
        }

        public static bool operator !=(Note n1, Note n2)
        {
            return !(n1 == n2);
        }
        public static bool operator <(Note? n1, Note? n2)
        {
            // A null note is less than any non-null note, and two nulls are not less than each
            // other.
            if (n1 == null)
                return (n2 != null);
            if (n2 == null) 
                return false;
            if (n1.Octave < n2.Octave) 
                return true; 
            if (n1.Octave == n2.Octave && n1.Pitch < n2.Pitch)
                return true;
            return (n1.Octave == n2.Octave && n1.Pitch == n2.Pitch && n1.Accidental < n2.Accidental);
        }
        public static bool operator <=(Note n1, Note n2)
        {
            return (n1 == n2 || n1 < n2);
        }
        public static bool operator ==(Note? n1, Note? n2)
        {
            // The "is null" tests keep this operator from calling itself; two nulls are equal.
            if (n1 is null || n2 is null)
                return n1 is null && n2 is null;
            return n1.Equals(n2);
        }
        public static bool operator >(Note? n1, Note? n2)
        {
            if (n2 == null)
                return (n1 != null);
            if (n1 == null)
                return false;
            if (n1.Octave > n2.Octave)
                return true;
            if (n1.Octave == n2.Octave && n1.Pitch > n2.Pitch)
                return true;

            return (n1.Octave == n2.Octave && n1.Pitch == n2.Pitch && n1.Accidental > n2.Accidental);
        }
        public static bool operator >=(Note? n1, Note? n2)
        {
            return (n1 == n2 || n1 > n2);
        }
        public override bool Equals(object? obj)
        {
            return obj is Note n && Pitch == n.Pitch && 
                    Accidental == n.Accidental && Octave == n.Octave;
        }
        public override int GetHashCode()
        {
            return HashCode.Combine(Pitch, Accidental, Octave);
        }
        /// <summary>
        /// Passing false leaves out the octave number and keeps only the letter and the accidental.
        /// </summary>
        public string ToString(bool octave)
        {
            if (!octave) return $"{Pitch.ToString()}{Accidental.GetDescription()}";
            return ToString();
        }

        public override string ToString()
        {
            return $"{Pitch.ToString()}{Accidental.GetDescription()}{Octave}";
        }

        [GeneratedRegex("^(C|c|D|d|E|e|F|f|G|g|A|a|B|b){1}(bb|b|#|x){0,1}(\\d){0,1}$")]
        private static partial Regex NoteDefRegex();
    }
    
}
