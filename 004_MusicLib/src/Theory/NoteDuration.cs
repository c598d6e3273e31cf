/*
 * Note durations, each with a glyph from the Unicode attribute; Whole is the only value.
 */
using Common.Attributes;

namespace MusicLib.Theory;
public enum NoteDuration
{
    [Unicode("\uE1D2")]
    Whole
}
