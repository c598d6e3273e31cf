/*
 * Keeps a set of notes as bits in a 121-slot BitArray, one bit per pitch and octave; Add, Remove
 * and Contains map a note to its slot through GetChromaIndex. The Scale constructor sets a scale's
 * pitches in every octave from OctaveConstants.Min to Max. Equality, hashing, subset tests and
 * ordering all work on these bits.
 */
using System.Collections;

namespace MusicLib.Theory;

/// <summary>
///     Chromatic represents a bitset of the 12 notes of the chromatic scale.
/// </summary>
public class Chromatic : IComparable<Chromatic>
{
    private const int MidiOffset = 12;

    public const int ChromaInOctave = 12;

    /// <summary>
    /// Every index from GetChromaIndex must fall in 0 to 120; BitArray throws
    /// ArgumentOutOfRangeException otherwise.
    /// </summary>
    private readonly BitArray bits = new BitArray(121);

    public Chromatic()
    {
    }

    public Chromatic(Note note)
    {
        Add(note);
    }

    public Chromatic(IEnumerable<Note> notes)
    {
        foreach (Note note in notes)
        {
            Add(note);
        }
    }

    public Chromatic(Scale scale)
    {
        foreach (Note scaleNote in scale.Notes)
        {
            // The scale note's own octave is ignored; its pitch and accidental are set in each
            // octave of the range.
            for (int oct = OctaveConstants.Min; oct <= OctaveConstants.Max; oct++)
            {
                int index = GetChromaIndex(scaleNote.Pitch, oct, scaleNote.Accidental);
                bits.Set(index, true);
            }
        }
    }

    /// <summary>
    /// Compares bit by bit from index 0, and at the first slot where the sets differ, the set
    /// lacking the bit is smaller. A set holding only slot 60 against one holding only slot 62
    /// returns 1, since slot 60 decides first. Null counts as smaller.
    /// </summary>
    public int CompareTo(Chromatic other)
    {
        if (other is null)
        {
            return 1;
        }

        for (int i = 0; i < bits.Count; i++)
        {
            if (!bits[i] && other.bits[i])
            {
                return -1;
            }

            if (bits[i] && !other.bits[i])
            {
                return 1;
            }
        }

        return 0;
    }

    public static int GetChromaIndex(Pitch pitch, int octave, Accidental accidental)
    {
        // Twelve slots per octave, shifted by MidiOffset: a note in octave 4 whose pitch and
        // accidental both cast to 0 maps to 4*12+0+0+12 = 60.
        return octave * ChromaInOctave + (int)pitch + (int)accidental + MidiOffset;
    }

    public static int GetChromaIndex(Note note)
    {
        return GetChromaIndex(note.Pitch, note.Octave, note.Accidental);
    }

    public static bool operator !=(Chromatic c1, Chromatic c2)
    {
        return !(c1 == c2);
    }

    public static bool operator ==(Chromatic c1, Chromatic c2)
    {
        bool value = true;
        // Stops at the first differing slot; both sides hold 121 bits, so the counts match.
        for (int i = 0; i < c1.bits.Count && value; value &= c1.bits[i] == c2.bits[i], i++)
        {
        }

        return value;
    }

    public void Add(Note note)
    {
        int chromaIndex = GetChromaIndex(note);
        bits.Set(chromaIndex, true);
    }

    public bool Contains(Note note)
    {
        int chromaIndex = GetChromaIndex(note);
        return bits.Get(chromaIndex);
    }

    public override bool Equals(object? obj)
    {
        return obj is Chromatic chromatic && this == chromatic;
    }

    public override int GetHashCode()
    {
        // BitArray does not override GetHashCode, so the set bits are hashed, as == compares them.
        var hashCode = new HashCode();
        for (int i = 0; i < bits.Count; i++)
        {
            hashCode.Add(bits[i]);
        }
        return hashCode.ToHashCode();
    }

    public bool IsSubsetOf(Chromatic c)
    {
        // The clone is needed because BitArray.And changes the array it is called on; this set is
        // a subset when ANDing with c leaves every bit unchanged.
        BitArray intersection = ((BitArray)bits.Clone()).And(c.bits);
        for (int i = 0; i < bits.Count; i++)
        {
            if (intersection[i] != bits[i])
            {
                return false;
            }
        }

        return true;
    }

    public void Remove(Note note)
    {
        int chromaIndex = GetChromaIndex(note);
        bits.Set(chromaIndex, false);
    }

    /// <summary>
    /// A null left side is less than any non-null right side and not less than null.
    /// </summary>
    public static bool operator <(Chromatic? left, Chromatic? right)
    {
        if (left is not null)
        {
            return left.CompareTo(right) < 0;
        }
        return right is not null;
    }

    public static bool operator <=(Chromatic? left, Chromatic? right)
    {
        return left is null || left.CompareTo(right) <= 0;
    }

    public static bool operator >(Chromatic left, Chromatic right)
    {
        // With a null left side the lifted comparison is null > 0, which is false.
        return left?.CompareTo(right) > 0;
    }

    public static bool operator >=(Chromatic? left, Chromatic? right)
    {
        if (left is not null)
        {
            return left.CompareTo(right) >= 0;
        }
        return right is null;
    }
}
