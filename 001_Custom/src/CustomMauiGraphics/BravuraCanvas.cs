using Microsoft.Maui.Graphics;

namespace Custom.CustomMauiGraphics;

/// <summary>
/// The off-screen surface, built on Microsoft.Maui.Graphics' PictureCanvas: it records the drawing
/// and CopyTo replays it onto the target canvas (no platform bitmap exists here).
/// </summary>
public class BravuraCanvas : IBravuraCanvas
{
    /// <summary>
    /// Advance widths of the SMuFL glyphs the renderers draw, in staff spaces (a staff space is a
    /// quarter of the font size), from the Bravura font's metadata.
    /// </summary>
    private static readonly Dictionary<char, float> GlyphWidths = new()
    {
        ['\uE050'] = 2.684f, // G clef
        ['\uE062'] = 2.736f, // F clef
        ['\uE1D2'] = 1.688f, // whole note head
        ['\uE4E3'] = 1.128f, // whole rest
        ['\uE260'] = 0.904f, // flat
        ['\uE261'] = 0.672f, // natural
        ['\uE262'] = 0.996f, // sharp
        ['\uE263'] = 0.988f, // double sharp
        ['\uE264'] = 1.644f, // double flat
    };

    private static readonly Font BravuraFont = new( "Bravura" );

    private PictureCanvas _canvas;
    private Color _color = Colors.Black;
    private Color _backgroundColor = Colors.White;
    private float _strokeWidth = 1;
    private readonly Stack<(Color, float)> _saved = new();

    public BravuraCanvas( float width, float height )
    {
        Width = width;
        Height = height;
        _canvas = NewCanvas();
    }

    public float Width { get; }
    public float Height { get; }

    public void Clear()
    {
        _canvas.Dispose();
        _canvas = NewCanvas();
        FillRectangle( new RectF( 0, 0, Width, Height ), true );
    }

    public void Save()
    {
        _saved.Push( (_color, _strokeWidth) );
        _canvas.SaveState();
    }

    public void Restore()
    {
        (_color, _strokeWidth) = _saved.Pop();
        _canvas.RestoreState();
    }

    public void SetColor( Color color )
    {
        _color = color;
        _canvas.StrokeColor = _canvas.FillColor = _canvas.FontColor = color;
    }

    public void SetBackgroundColor( Color color ) => _backgroundColor = color;

    public void SetStrokeWidth( float width ) => _canvas.StrokeSize = _strokeWidth = width;

    /// <summary>
    /// PictureCanvas cannot measure strings (the platform would), so the width is estimated from
    /// the glyph size: Bravura's advance for music glyphs, 0.6 of the font size for other characters.
    /// </summary>
    public float MeasureText( string text, float size ) =>
        text.Sum( c => GlyphWidths.TryGetValue( c, out var spaces ) ? spaces * size / 4 : size * 0.6f );

    /// <summary>
    /// Estimated like MeasureText: text is taken to stand 0.7 of the font size above its baseline.
    /// </summary>
    public RectF GetTextBounds( string text, float size ) =>
        new( 0, -size * 0.7f, MeasureText( text, size ), size * 0.7f );

    /// <summary>
    /// The note head is centred on its baseline, one staff space high; notes are drawn at 36 times
    /// the staff scale.
    /// </summary>
    public RectF GetWholeNoteBounds( float scale )
    {
        float space = 36 * scale / 4;
        return new RectF( 0, -space / 2, GlyphWidths['\uE1D2'] * space, space );
    }

    public void DrawLine( float x1, float y1, float x2, float y2 ) => _canvas.DrawLine( x1, y1, x2, y2 );

    public void DrawLine( PointF from, PointF to ) => _canvas.DrawLine( from, to );

    public void DrawCircle( PointF center, float radius ) => _canvas.DrawCircle( center, radius );

    public void FillCircle( PointF center, float radius ) => _canvas.FillCircle( center, radius );

    public void DrawRectangle( RectF rect ) => _canvas.DrawRectangle( rect );

    public void FillRectangle( RectF rect, bool useBackground )
    {
        _canvas.FillColor = useBackground ? _backgroundColor : _color;
        _canvas.FillRectangle( rect );
        _canvas.FillColor = _color;
    }

    public void FillRectangle( float left, float top, float right, float bottom, bool useBackground ) =>
        FillRectangle( new RectF( left, top, right - left, bottom - top ), useBackground );

    public void DrawText( string text, float x, float y, float size )
    {
        if ( string.IsNullOrEmpty( text ) ) return;
        _canvas.FontSize = size;
        _canvas.DrawString( text, x, y, HorizontalAlignment.Left );
    }

    public void CopyTo( ICanvas canvas, RectF rect )
    {
        canvas.SaveState();
        canvas.Translate( rect.X, rect.Y );
        canvas.Scale( rect.Width / Width, rect.Height / Height );
        _canvas.Picture.Draw( canvas );
        canvas.RestoreState();
    }

    public void Dispose()
    {
        _canvas.Dispose();
        GC.SuppressFinalize( this );
    }

    /// <summary>
    /// A fresh recording that starts with the current colour, stroke and font.
    /// </summary>
    private PictureCanvas NewCanvas()
    {
        var canvas = new PictureCanvas( 0, 0, Width, Height )
        {
            Font = BravuraFont,
            StrokeSize = _strokeWidth,
        };
        canvas.StrokeColor = canvas.FillColor = canvas.FontColor = _color;
        return canvas;
    }
}
