using Common.Attributes;

namespace Custom.Engraving.Renderer;

/// <summary>
/// Glyph sets used by the renderers; each member carries its SMuFL code point.
/// </summary>
public static class Enums
{
    public enum Rests
    {
        [Unicode("\uE4E3")]
        Whole
    }
}
