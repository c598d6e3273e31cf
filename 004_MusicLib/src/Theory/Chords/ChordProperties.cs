/*
 * Packs every chord option into one BitInt. Bits 0–15 are independent flags: triad, seventh,
 * suspensions, flat or sharp fifth, no fifth, and added or altered ninths, elevenths and
 * thirteenths. Bits 16–23 hold three selectors, for doubling, inversion and secondary function,
 * each written as a one-hot group. Bits 24–27 store the borrowed scale mode as a 4-bit number.
 * Equality and hashing depend only on State.
 */
using Common.DataClasses;
using MusicLib.Dictionaries.Scales;
using MusicLib.Theory.VoiceLeading;

namespace MusicLib.Theory.Chords;

public class ChordProperties
{
   #region Ctor

    public ChordProperties() { }

    /// <summary>
    /// Stores a raw packed value into the default BitInt.
    /// </summary>
    public ChordProperties(uint state) =>
        State.Value = state;

    /// <summary>
    /// Creates its own BitInt from the source's State instead of holding the source's State
    /// reference.
    /// </summary>
    public ChordProperties(ChordProperties properties) =>
        State = new BitInt(properties.State);

    /// <summary>
    /// Each access builds a new instance, so changing a preset does not affect later reads.
    /// </summary>
    public static ChordProperties Sevenths => new ChordProperties { Seven = true };
    public static ChordProperties Triads => new ChordProperties { Triad = true };

    #endregion

    #region Properties

    /// <summary>
    /// Only the copy constructor replaces this BitInt; every property reads and writes bits of it.
    /// </summary>
    public BitInt State { get; private set; } = new BitInt();

    public bool Add11
    { get => State[10]; set => State[10] = value; }

    public bool Add13
    { get => State[13]; set => State[13] = value; }

    public bool Add9
    { get => State[7]; set => State[7] = value; }

    public bool B11
    { get => State[11]; set => State[11] = value; }

    public bool B13
    { get => State[14]; set => State[14] = value; }

    public bool B5
    { get => State[5]; set => State[5] = value; }

    public bool B9
    { get => State[8]; set => State[8] = value; }

    public ScaleMode BorrowedScale
    {
        // Bits 24-27 hold the ScaleMode value (0 to 7) as a binary number.
        get => (ScaleMode)(
            (State[24] ? 1 : 0) | 
            (State[25] ? 2 : 0) | 
            (State[26] ? 4 : 0) | 
            (State[27] ? 8 : 0)
        );
        // All four bits are written, so any previous mode is fully cleared; for example, 5 sets
        // bits 24 and 26 and clears 25 and 27.
        set
        {
            var val = (int)value;
            State[24] = (val & 1) != 0;
            State[25] = (val & 2) != 0;
            State[26] = (val & 4) != 0;
            State[27] = (val & 8) != 0;
        }
    }

    public Doubling Doubling
    {
        get
        {
            // If bits 16 and 17 are both set, which the raw-state constructor allows, Third wins;
            // neither bit means Root.
            if (State[16])
            {
                return Doubling.Third;
            }
            if (State[17])
            {
                return Doubling.Fifth;
            }
            return Doubling.Root;
        }
        // Any value other than Third or Fifth clears both bits, so Root is stored as their
        // absence.
        set
        {
            State[16] = value == Doubling.Third;
            State[17] = value == Doubling.Fifth;
        }
    }

    public Inversion Inversion
    {
        get
        {
            // Checked in order First, Second, Third, so the lowest set bit wins if several are
            // set.
            if (State[18])
            {
                return Inversion.First;
            }
            if (State[19])
            {
                return Inversion.Second;
            }
            if (State[20])
            {
                return Inversion.Third;
            }

            return Inversion.None;
        }
        // None, or any other value, clears all three bits.
        set
        {
            State[18] = value == Inversion.First;
            State[19] = value == Inversion.Second;
            State[20] = value == Inversion.Third;
        }
    }

    public bool No5
    { get => State[4]; set => State[4] = value; }

    public bool S11
    { get => State[12]; set => State[12] = value; }

    public bool S13
    { get => State[15]; set => State[15] = value; }

    public bool S5
    { get => State[6]; set => State[6] = value; }

    public bool S9
    { get => State[9]; set => State[9] = value; }

    public SecondaryChordType Secondary
    {
        get
        {
            // Dominant outranks Subdominant, which outranks LeadingTone, if more than one bit is
            // set.
            if (State[21])
            {
                return SecondaryChordType.Dominant;
            }
            if (State[22])
            {
                return SecondaryChordType.Subdominant;
            }
            if (State[23])
            {
                return SecondaryChordType.LeadingTone;
            }
            return SecondaryChordType.None;
        }
        // None, or any other value, clears all three bits.
        set
        {
            State[21] = value == SecondaryChordType.Dominant;
            State[22] = value == SecondaryChordType.Subdominant;
            State[23] = value == SecondaryChordType.LeadingTone;
        }
    }

    public bool Seven
    { get => State[1]; set => State[1] = value; }

    public bool Sus2
    { get => State[2]; set => State[2] = value; }

    public bool Sus4
    { get => State[3]; set => State[3] = value; }

    public bool Triad
    { get => State[0]; set => State[0] = value; }

    #endregion

    #region Operators

    public static bool operator !=(ChordProperties? left, ChordProperties? right)
    {
        return !(left == right);
    }

    /// <summary>
    /// EqualityComparer handles nulls before calling Equals, so two nulls are equal and null
    /// against an instance is not.
    /// </summary>
    public static bool operator ==(ChordProperties? left, ChordProperties? right)
    {
        return EqualityComparer<ChordProperties>.Default.Equals(left, right);
    }

    /// <summary>
    /// Equality rests wholly on BitInt's own equality for State.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is ChordProperties properties &&
               EqualityComparer<BitInt>.Default.Equals(State, properties.State);
    }

    /// <summary>
    /// Hashes State alone so the hash stays consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(State);
    }

    #endregion
}
