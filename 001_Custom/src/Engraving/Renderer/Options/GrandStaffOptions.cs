using MusicLib;
using MusicLib.Theory;

using Microsoft.Maui.Graphics;

namespace Custom.Engraving.Renderer.Options;

/// <summary>
/// A treble and a bass staff joined by one start bar line; the key, colour and what to show are
/// set here for both staves.
/// </summary>
public class GrandStaffOptions
{
    private Key _key = Key.CMaj;
    private Color _penColor = Colors.Black;

    public FiveLineStaffOptions GClefOptions { get; } = new( Clef.GClef );

    public FiveLineStaffOptions FClefOptions { get; } = new( Clef.FClef );

    public bool StartBarLine { get; set; } = true;

    public Key Key
    {
        get => _key;
        set
        {
            _key = value;
            GClefOptions.KeySignature = FClefOptions.KeySignature = KeySignature.GetKeySignature( value );
        }
    }

    public Color PenColor
    {
        get => _penColor;
        set => _penColor = GClefOptions.Color = FClefOptions.Color = value;
    }

    public bool RenderClefs
    {
        get => GClefOptions.RenderClef;
        set => GClefOptions.RenderClef = FClefOptions.RenderClef = value;
    }

    public bool RenderKeySignature
    {
        get => GClefOptions.RenderKeySignature;
        set => GClefOptions.RenderKeySignature = FClefOptions.RenderKeySignature = value;
    }
}
