/*
 * Wraps a 32-bit unsigned value and exposes each bit through an index from 0 to 31. Equality
 * compares only Value.
 */
using System;
using System.Collections.Generic;

namespace Common.DataClasses;

public class BitInt
{
    public uint Value { get; set; }

    public bool this[int index]
    {
        get
        {
            CheckIndex(index);
            // With index 31, 1 << 31 is negative, but the masked result is still nonzero exactly
            // when bit 31 is set.
            return (Value & (1 << index)) != 0;
        }
        set
        {
            CheckIndex(index);
            if (value)
            {
                Value |= (uint)(1 << index);
            }
            else
            {
                // Clears a single bit: for index 3 the mask is ~8, so Value 13 becomes 5.
                Value &= (uint)~(1 << index);
            }
        }
    }

    public static bool operator !=(BitInt left, BitInt right) => !(left == right);

    /// <summary>
    /// Null-aware: two null references compare equal, and null never equals an instance.
    /// </summary>
    public static bool operator ==(BitInt left, BitInt right) => EqualityComparer<BitInt>.Default.Equals(left, right);

    public override bool Equals(object obj)
    {
        if (obj is not BitInt other)
        {
            return false;
        }

        return Value == other.Value;
    }

    public override int GetHashCode() => HashCode.Combine(Value);

    private static void CheckIndex(int index)
    {
        if (index is < 0 or > 31)
        {
            throw new ArgumentException("Index has to be in interval <0,31>.");
        }
    }

    public BitInt()
    {
    }

    public BitInt(BitInt bitInt)
    {
        Value = bitInt.Value;
    }
}
