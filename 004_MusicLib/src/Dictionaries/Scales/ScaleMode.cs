/*
 * Names the seven diatonic modes plus a None value, and gives each a display label through the
 * Description attribute; None displays as N/A.
 */
using System.ComponentModel;

namespace MusicLib.Dictionaries.Scales;

public enum ScaleMode
{
    [Description("N/A")]
    None,
    [Description("Major")]
    Major,
    [Description("Dorian")]
    Dorian,
    [Description("Phrygian")]
    Phrygian,
    [Description("Lydian")]
    Lydian,
    [Description("Mixolydian")]
    Mixolydian,
    [Description("Minor")]
    Minor,
    [Description("Locrian")]
    Locrian
}
