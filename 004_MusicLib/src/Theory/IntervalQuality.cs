/*
 * Interval qualities, each with the one-letter abbreviation from its Description attribute;
 * Unknown is the default value.
 */
using System.ComponentModel;

namespace MusicLib.Theory;

public enum IntervalQuality
{
    [Description("Unknown")]
    Unknown,
    [Description("P")]
    Perfect,
    [Description("M")]
    Major,
    [Description("m")]
    Minor,
    [Description("d")]
    Diminished,
    [Description("A")]
    Augmented
}
