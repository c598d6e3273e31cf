using Custom.CustomMauiGraphics;

using MusicLib.Common;

using Microsoft.Maui.Graphics;

namespace Custom.Engraving.Renderer;

public static class RomanNumeralRenderer
{
    /// <summary>
    /// Draws, left to right and centred in rect, in the canvas's current colour: the numeral (with
    /// its ♭/♯), the quality index and the inversion figures stacked upper over lower, sus/no5
    /// additions, the secondary "/x" and the suffix (e.g. the borrowed scale). The font fills the
    /// rect's height and shrinks when the whole would be wider than the rect.
    /// </summary>
    public static void Render( IBravuraCanvas canvas, RectF rect, RomanNumeral numeral, string? suffix = null )
    {
        string main = numeral.Numeral ?? "";
        string index = numeral.Index ?? "";
        string upper = numeral.UpperIndex ?? "";
        string bottom = numeral.BottomIndex ?? "";
        string additional = string.Join( " ", numeral.Additional );
        string secondary = numeral.SecondaryNumeral is null ? "" : "/" + numeral.SecondaryNumeral;
        suffix ??= "";

        float Width( float size ) =>
            canvas.MeasureText( main, size ) + canvas.MeasureText( index, size / 2 ) +
            Math.Max( canvas.MeasureText( upper, size / 2 ), canvas.MeasureText( bottom, size / 2 ) ) +
            canvas.MeasureText( additional, size / 2 ) + canvas.MeasureText( secondary, size ) +
            canvas.MeasureText( suffix, size / 2 );

        float fontSize = rect.Height;
        float width = Width( fontSize );
        if ( width > rect.Width )
        {
            fontSize *= rect.Width / width;
            width = Width( fontSize );
        }

        // Baseline at three quarters of the height: capitals reach near the top, the lower figure
        // hangs below the baseline.
        float baseline = rect.Y + rect.Height * 0.75f;
        float superBaseline = baseline - fontSize * 0.35f;
        float x = rect.X + (rect.Width - width) / 2;

        canvas.DrawText( main, x, baseline, fontSize );
        x += canvas.MeasureText( main, fontSize );

        canvas.DrawText( index, x, superBaseline, fontSize / 2 );
        x += canvas.MeasureText( index, fontSize / 2 );

        canvas.DrawText( upper, x, superBaseline, fontSize / 2 );
        canvas.DrawText( bottom, x, baseline + fontSize * 0.2f, fontSize / 2 );
        x += Math.Max( canvas.MeasureText( upper, fontSize / 2 ), canvas.MeasureText( bottom, fontSize / 2 ) );

        canvas.DrawText( additional, x, baseline, fontSize / 2 );
        x += canvas.MeasureText( additional, fontSize / 2 );

        canvas.DrawText( secondary, x, baseline, fontSize );
        x += canvas.MeasureText( secondary, fontSize );

        canvas.DrawText( suffix, x, baseline, fontSize / 2 );
    }
}
