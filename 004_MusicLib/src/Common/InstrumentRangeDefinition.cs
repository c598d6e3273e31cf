/*
 * Holds an instrument's full note range and an inner safe range, and answers whether a note lies
 * inside either one, counting both bounds.
 */
using MusicLib.Theory;

namespace MusicLib.Common;

public class InstrumentRangeDefinition
{
    public InstrumentRangeDefinition(Note min, Note safeLow, Note safeHigh, Note max)
    {
        // Requires min ≤ max, safeLow ≥ min and safeHigh ≤ max, throwing
        // ArgumentOutOfRangeException otherwise; the safe fields are written directly, so the
        // setters' checks do not run here.
        System.ArgumentOutOfRangeException.ThrowIfGreaterThan(min, max);
        System.ArgumentOutOfRangeException.ThrowIfLessThan(safeLow, min);
        System.ArgumentOutOfRangeException.ThrowIfGreaterThan(safeHigh, max);
        
        Minimum = min;
        Maximum = max;        
        _safeLow = safeLow;
        _safeHigh= safeHigh;
    }

    private Note _safeHigh; 
    public Note SafeHigh
    {
        get => _safeHigh;
        // Only this class and subclasses can move the bound, and it must stay within Minimum and
        // Maximum or the setter throws.
        protected set
        {
            System.ArgumentOutOfRangeException.ThrowIfGreaterThan(value, Maximum, nameof(SafeHigh));
            System.ArgumentOutOfRangeException.ThrowIfLessThan(value, Minimum, nameof(SafeHigh));
            _safeHigh = value;
        }
    }
    private Note _safeLow;
    public Note SafeLow
    {
        get => _safeLow;
        protected set
        {
            System.ArgumentOutOfRangeException.ThrowIfGreaterThan(value, Maximum, nameof(SafeLow));
            System.ArgumentOutOfRangeException.ThrowIfLessThan(value, Minimum, nameof(SafeLow));
            _safeLow = value;
        }
    }
    public Note Maximum { get; }
    public Note Minimum { get; }

    public bool IsInRange(Note note)
    {
        // A note equal to Minimum or Maximum counts as in range.
        return Minimum <= note && Maximum >= note;
    }
    public bool IsInSafeRange(Note note)
    {
        return SafeLow <= note && SafeHigh >= note;
    }
}
