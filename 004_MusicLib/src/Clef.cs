/*
 * Lists the two clefs, each tagged with a glyph character through the Unicode attribute.
 */
using Common.Attributes;

namespace MusicLib;

public enum Clef
{
    [Unicode("\uE050")]
    GClef,
    [Unicode("\uE062")]
    FClef
}
