using MusicLib;
using MusicLib.Theory;

using Microsoft.Maui.Graphics;

namespace Custom.Engraving.Renderer.Options;

/// <summary>
/// One staff of five lines with room for ledger lines above and below. Line positions are counted
/// from the top of the drawing area; the staff's top line is at ExtraLinesAbove.
/// </summary>
public class FiveLineStaffOptions
{
    /// <summary>
    /// Room kept above and below the staff even without notes there (clefs reach past the lines).
    /// </summary>
    private const int MinExtraLines = 2;

    public FiveLineStaffOptions( Clef clef )
    {
        Clef = clef;
    }

    public Clef Clef { get; }

    public ReferenceClef ReferenceClefs => Clef == Clef.GClef ? ReferenceClef.G : ReferenceClef.F;

    public bool RenderClef { get; set; } = true;

    public bool DimmedClef { get; set; }

    public bool RenderKeySignature { get; set; } = true;

    /// <summary>
    /// A bar line at the staff's start; off in a grand staff, which draws one across both staves.
    /// </summary>
    public bool StartBarLine { get; set; }

    public KeySignature KeySignature { get; set; } = KeySignature.GetKeySignature( Key.CMaj );

    public Color Color { get; set; } = Colors.Black;

    /// <summary>
    /// The lowest and highest notes to show; they widen the room for ledger lines.
    /// </summary>
    public Note? LowestNote { get; set; }

    public Note? HighestNote { get; set; }

    public int ExtraLinesAbove =>
        HighestNote is null ? MinExtraLines : Math.Max( MinExtraLines, 1 - ReferenceClefs.GetExtraStaffIndex( HighestNote ) );

    private int ExtraLinesBelow =>
        LowestNote is null ? MinExtraLines : Math.Max( MinExtraLines, 1 + ReferenceClefs.GetExtraStaffIndex( LowestNote ) );

    /// <summary>
    /// Every line position, ledger room included.
    /// </summary>
    public int TotalLines => ExtraLinesAbove + 5 + ExtraLinesBelow;
}
