using Microsoft.Maui.Graphics;

namespace Custom.CustomMauiGraphics;

/// <summary>
/// An off-screen drawing surface whose text is set in the Bravura (SMuFL) music font; drawables
/// draw on it in pixels and then copy it onto the view's canvas.
/// </summary>
public interface IBravuraCanvas : IDisposable
{
    float Width { get; }
    float Height { get; }

    /// <summary>
    /// Fills the whole surface with the background colour, dropping what was drawn.
    /// </summary>
    void Clear();
    void Save();
    void Restore();

    /// <summary>
    /// The colour of lines, outlines, fills and text.
    /// </summary>
    void SetColor( Color color );
    void SetBackgroundColor( Color color );
    void SetStrokeWidth( float width );

    float MeasureText( string text, float size );
    /// <summary>
    /// The text's box relative to its baseline origin (Y is negative: the top lies above).
    /// </summary>
    RectF GetTextBounds( string text, float size );
    /// <summary>
    /// The whole-note head's box relative to its baseline origin at the staff scale factor.
    /// </summary>
    RectF GetWholeNoteBounds( float scale );

    void DrawLine( float x1, float y1, float x2, float y2 );
    void DrawLine( PointF from, PointF to );
    void DrawCircle( PointF center, float radius );
    void FillCircle( PointF center, float radius );
    void DrawRectangle( RectF rect );
    /// <summary>
    /// Fills with the background colour when useBackground is set, else with the colour.
    /// </summary>
    void FillRectangle( RectF rect, bool useBackground );
    void FillRectangle( float left, float top, float right, float bottom, bool useBackground );
    /// <summary>
    /// Draws the text left-aligned with its baseline at y.
    /// </summary>
    void DrawText( string text, float x, float y, float size );

    /// <summary>
    /// Draws what is on this surface onto the target, scaled to fill the target rectangle.
    /// </summary>
    void CopyTo( ICanvas canvas, RectF rect );
}
