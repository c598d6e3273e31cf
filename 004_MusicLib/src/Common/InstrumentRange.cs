using MusicLib.Theory;

namespace MusicLib.Common;

/// <summary>
/// A voice's own copy of an instrument range, whose safe bounds the user may move within
/// Minimum..Maximum.
/// </summary>
public class InstrumentRange : InstrumentRangeDefinition
{
    public InstrumentRange(InstrumentRangeDefinition definition)
        : base(definition.Minimum, definition.SafeLow, definition.SafeHigh, definition.Maximum)
    {
    }

    public new Note SafeLow
    {
        get => base.SafeLow;
        set => base.SafeLow = value;
    }

    public new Note SafeHigh
    {
        get => base.SafeHigh;
        set => base.SafeHigh = value;
    }
}
