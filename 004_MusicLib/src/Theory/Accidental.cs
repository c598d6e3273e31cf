/*
 * Accidentals valued as semitone offsets from the natural, running from -2 to 2, each with a text
 * label and a glyph.
 */
using System.ComponentModel;
using System.Numerics;
using Common.Attributes;

namespace MusicLib.Theory;

public enum Accidental
{
    [Description("bb"), Unicode("\uE264")]
    DoubleFlat = -2,
    [Description("b"), Unicode("\uE260")]
    Flat = -1,
    [Description(""), Unicode("\uE261")]
    Natural = 0,
    [Description("#"), Unicode("\uE262")]
    Sharp = 1,
    [Description("x"), Unicode("\uE263")]
    DoubleSharp = 2,
}
