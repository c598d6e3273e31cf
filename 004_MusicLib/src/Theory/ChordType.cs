/*
 * Chord qualities, covering triads and seventh chords, each with a short symbol in its Description
 * attribute, such as m7 for MinorSeventh or ° for DiminishedTriad. Unknown is listed first, so it
 * is the default value of the enum.
 */
using System.ComponentModel;

namespace MusicLib.Theory;

public enum ChordType
{
    [Description("")]
    Unknown,
    [Description("M")]
    MajorTriad,
    [Description("m")]
    MinorTriad,
    [Description("°")]
    DiminishedTriad,
    [Description("+")]
    AugmentedTriad,
    [Description("M7")]
    MajorSeventh,
    [Description("m7")]
    MinorSeventh,
    [Description("7")]
    DominantSeventh,
    [Description("°7")]
    DiminishedSeventh,
    [Description("ø7")]
    HalfDiminishedSeventh,
    [Description("mM7")]
    MinorMajorSeventh,
    [Description("+M7")]
    AugmentedMajorSeventh,
    [Description("+7")]
    AugmentedSeventh,
    [Description("°M7")]
    DiminishedMajorSeventh,
    [Description("7b5")]
    DominantSeventhFlatFive
}
