/*
 * Draws music notation onto a glyph canvas: FiveLineStaffRenderer draws one staff (lines, clef,
 * key signature) plus single whole notes and rests, and GrandStaffRenderer splits a rectangle into
 * upper and lower staff regions and delegates to it. Vertical layout uses 10 units per staff
 * space, multiplied by a scale factor of the region height over 10 times (TotalLines - 1), so the
 * staff fills its region. Notes sit relative to the clef's reference note, half a space per index
 * step. Callers draw the staff with Render, then chords or rests at x positions in the same
 * rectangle.
 */
using Common.Extensions;

using Custom.CustomMauiGraphics;
using Custom.Engraving.Renderer.Extensions;
using Custom.Engraving.Renderer.Options;

using MusicLib;
using MusicLib.Common;
using MusicLib.Theory;
using MusicLib.Theory.Chords;

using Microsoft.Maui.Graphics;

namespace Custom.Engraving.Renderer;

using static Custom.Engraving.Renderer.Enums;

public static class FiveLineStaffRenderer
{
    /// <summary>
    /// Unscaled overhang of ledger lines on each side of a note head.
    /// </summary>
    private const float ExtraStaffOffset = 3;

    /// <summary>
    /// The clef x offset counts on both sides of the glyph measured at size 36; the result is
    /// unscaled, and Render multiplies it by the scale factor.
    /// </summary>
    public static float GetClefWidth( IBravuraCanvas canvas, FiveLineStaffOptions options )
    {
        return options.ReferenceClefs.ClefXOffset * 2 +
            (options.RenderClef
                ? canvas.MeasureText(options.Clef.GetUnicode(),36 )
                : 0);
    }

    /// <summary>
    /// Glyph width times the accidental count: three accidentals at width 8 give 24.
    /// </summary>
    public static float GetKeySignatureWidth( IBravuraCanvas canvas, FiveLineStaffOptions options )
    {
        if ( !options.RenderKeySignature ) return 0;

        float symbolWidth = canvas.MeasureText(options.KeySignature.AccidentalUnicode, 36 );
        var count = options.KeySignature.GetAccidentals(options.Clef).Count();
        return symbolWidth * count;
    }

    public static PointF GetLinePosition( RectF rect, int lineNo, FiveLineStaffOptions options )
    {
        var scaleFactor = GetScaleFactor( rect, options );

        int offset = lineNo * 10;

        var point = new PointF( rect.X, rect.Y + offset * scaleFactor );
        return point;
    }

    public static float GetScaleFactor( RectF rect, FiveLineStaffOptions options )
    {
        // A 9-line staff in a rect 120 high gives 120 / 80 = 1.5. TotalLines must exceed 1 for a
        // finite factor.
        return rect.Height / (10 * (options.TotalLines - 1));
    }

    public static void Render( IBravuraCanvas canvas, RectF rect, FiveLineStaffOptions options )
    {
        var scaleFactor = GetScaleFactor( rect, options );

        canvas.SetColor( options.Color);
        // Draw lines
        for ( int lineNo = options.ExtraLinesAbove; lineNo < options.ExtraLinesAbove + 5; lineNo++ )
        {
            float y = rect.Y + lineNo * 10 * scaleFactor;
            // Lines end at the canvas width minus the left inset, so the right margin matches
            // rect.X.
            canvas.DrawLine( rect.X, y, canvas.Width - rect.X - 1, y );
        }

        // Runs from the top staff line to the bottom one.
        if ( options.StartBarLine )
            canvas.DrawLine( rect.X,
                rect.Y + options.ExtraLinesAbove * 10 * scaleFactor,
                rect.X,
                rect.Y + (options.ExtraLinesAbove + 5 - 1) * 10 * scaleFactor );

        // Draw clef
        if ( options.RenderClef )
        {
            float x = rect.X + options.ReferenceClefs.ClefXOffset * scaleFactor;
            // The clef is placed ClefYSpacesOffset spaces below the first drawn staff line.
            float y = rect.Y + (options.ReferenceClefs.ClefYSpacesOffset +
                options.ExtraLinesAbove) * 10 * scaleFactor;

            if ( options.DimmedClef )
                canvas.SetColor( Colors.Grey );

            canvas.DrawText( options.Clef.GetUnicode(), x, y, 36 * scaleFactor );
        }

        // Restores the staff color after a grey clef so the key signature is not dimmed.
        canvas.SetColor( options.Color );
        if ( options.RenderKeySignature && options.KeySignature.NoOfAccidentals != 0 )
        {
            // Accidentals start after the clef area, and each one moves right by one scaled glyph
            // width.
            float x = GetClefWidth(canvas,options) * scaleFactor;
            var accidentalWidth = canvas.MeasureText(options.KeySignature.AccidentalUnicode, 36 ) * scaleFactor;

            foreach ( var note in options.KeySignature.GetAccidentals(options.Clef ) )
            {
                var pos = GetNotePosition( note, rect, options );
                canvas.DrawText( options.KeySignature.AccidentalUnicode, rect.X + pos.X + x, rect.Y + pos.Y, 36 * scaleFactor );
                x += accidentalWidth;
            }
        }
    }

    /// <summary>
    /// Draws a whole note, its accidental and any ledger lines in noteColor. The head starts one
    /// head width left of cx. Returns the head's bounds in canvas coordinates.
    /// </summary>
    public static RectF RenderNote( Note note, float cx, IBravuraCanvas canvas, RectF rect, FiveLineStaffOptions options, Color noteColor )
    {
        canvas.SetColor(noteColor);

        var scaleFactor = GetScaleFactor( rect, options );

        // Get the note path here so we can find the centre - use for offsetting the ledger line
        var noteBounds = canvas.GetWholeNoteBounds(scaleFactor);
        var position = GetNotePosition( note, rect, options );
        position.X += cx - noteBounds.Width;

        Accidental? accidental = note.Accidental;
        // With a key signature, the key signature decides which accidental shows. Without one,
        // naturals are dropped and other accidentals are drawn as stored.
        if (options.RenderKeySignature)
            accidental = options.KeySignature.GetAccidentalForNote(options.Clef, note);
        else
        {
            if ( note.Accidental == Accidental.Natural )
            {
                accidental = null;
            }
        }

        if (accidental.HasValue)
        {
            // Accidentals use size 27, smaller than the 36 of the head, and end 2 unscaled units
            // left of it.
            float fontSize = 27 * scaleFactor;
            var accidentalBounds = canvas.GetTextBounds( accidental.GetUnicode()!, fontSize);
            float accX = position.X - accidentalBounds.Width - 2;
            canvas.DrawText( accidental.GetUnicode() ?? "", rect.X + accX, rect.Y + position.Y, fontSize );
        }

        canvas.DrawText( NoteDuration.Whole.GetUnicode() ?? "", rect.X + position.X, rect.Y + position.Y, 36 * scaleFactor );

        var staffIndex = options.ReferenceClefs.GetExtraStaffIndex(note);

        if ( staffIndex != 0 )
        {
            canvas.SetColor(options.Color);
            var firstStaffIndex = staffIndex > 0 ? 5 : staffIndex;
            var lastStaffIndex = staffIndex > 0 ? staffIndex + 5 : 0;

            for ( int i = firstStaffIndex + options.ExtraLinesAbove; i < ( lastStaffIndex + options.ExtraLinesAbove ); i++ )
            {
                var y = i * 10 * scaleFactor;

                canvas.DrawLine( rect.X + ( position.X - ExtraStaffOffset ), rect.Y + y, rect.X + ( position.X + noteBounds.Width + ExtraStaffOffset - 1 ), rect.Y + y );
            }
        }

        // Bounds are the glyph bounds shifted by the rect origin and the note position.
        return new RectF( rect.X + noteBounds.X + position.X, rect.Y + noteBounds.Y + position.Y, noteBounds.Width, noteBounds.Height );
    }

    /// <summary>
    /// Rest glyphs scale with the staff, like notes.
    /// </summary>
    public static void RenderRest( int staffLineNo, float x, IBravuraCanvas canvas, RectF rect, FiveLineStaffOptions options )
    {
        var scaleFactor = GetScaleFactor( rect, options );

        canvas.SetColor( options.Color);
        // 5 lines = 4 spaces, so each line is worth 10
        var actualLineNo = options.ExtraLinesAbove * 10 + staffLineNo * 10;

        // ExtraLinesAbove 2 and staffLineNo 3 give 50 units down, times the scale factor.
        float y = actualLineNo * scaleFactor;
        canvas.DrawText( Rests.Whole.GetUnicode() ?? "", rect.X + x, rect.Y + y, 36 * scaleFactor );
    }

    /// <summary>
    /// Returns only a vertical offset; X is always 0 and callers add the horizontal place.
    /// </summary>
    private static PointF GetNotePosition( Note note, RectF rect, FiveLineStaffOptions options )
    {
        var scaleFactor = GetScaleFactor( rect, options );
        var referenceNoteIndex = options.ReferenceClefs.ReferenceNote.GetIndex();
        var noteIndex = note.GetIndex();

        // Each index step is half a space (5 units), and a higher index moves up. With reference
        // 30 and note 32, the -2 steps lift the note 10 units.
        int calculateStaffLines = referenceNoteIndex - noteIndex;

        return new PointF( 0, (options.ExtraLinesAbove * 10 + calculateStaffLines * (10 / 2f)) * scaleFactor );
    }
}

public static class GrandStaffRenderer
{
    /// <summary>
    /// Height is shared in proportion to line counts, with the G-clef region on top: 9 and 9 lines
    /// in a rect 180 high give 10 per line and two regions 90 high.
    /// </summary>
    public static void GetClefsRegions( RectF rect, GrandStaffOptions options, out RectF gClefRect, out RectF fClefRect )
    {
        float actualLineHeight = rect.Height / ( options.GClefOptions.TotalLines + options.FClefOptions.TotalLines );

        gClefRect = new RectF( rect.X, rect.Y, rect.Width, options.GClefOptions.TotalLines * actualLineHeight );
        fClefRect = new RectF( rect.X, rect.Y + options.GClefOptions.TotalLines * actualLineHeight, rect.Width, options.FClefOptions.TotalLines * actualLineHeight );
    }

    /// <summary>
    /// The wider clef-plus-key width of the two staves, so notes on both start at one x. The value
    /// is unscaled.
    /// </summary>
    public static float GetClefsWidth( IBravuraCanvas canvas, GrandStaffOptions options )
    {
        float gwidth = FiveLineStaffRenderer.GetClefWidth( canvas, options.GClefOptions ) + FiveLineStaffRenderer.GetKeySignatureWidth( canvas, options.GClefOptions );

        float fwidth = FiveLineStaffRenderer.GetClefWidth( canvas, options.FClefOptions );
        fwidth += FiveLineStaffRenderer.GetKeySignatureWidth( canvas, options.FClefOptions );

        return Math.Max( gwidth, fwidth );
    }

    public static void Render(IBravuraCanvas canvas, RectF rect, GrandStaffOptions options )
    {
        GetClefsRegions( rect, options, out var gClefRect, out var fClefRect );

        FiveLineStaffRenderer.Render( canvas, gClefRect, options.GClefOptions );
        FiveLineStaffRenderer.Render( canvas, fClefRect, options.FClefOptions );

        // Joins the top line of the upper staff to the bottom line of the lower staff.
        if ( options.StartBarLine )
        {
            var startLinePoint = FiveLineStaffRenderer.GetLinePosition( gClefRect, options.GClefOptions.ExtraLinesAbove, options.GClefOptions );
            var endLinePoint = FiveLineStaffRenderer.GetLinePosition( fClefRect, options.FClefOptions.ExtraLinesAbove + 5 - 1, options.FClefOptions );

            canvas.DrawLine( startLinePoint.X, startLinePoint.Y, endLinePoint.X, endLinePoint.Y );
        }
    }

    /// <summary>
    /// Draws the four voices and returns their bounds in the order bass, tenor, alto, soprano.
    /// </summary>
    public static List<RectF> RenderChord( 
        VoiceLeadingChord chord, 
        float x, 
        IBravuraCanvas canvas, 
        RectF rect, 
        GrandStaffOptions options, 
        VoiceKind voiceToHighlight = VoiceKind.Undefined )
    {
        GetClefsRegions( rect, options, out var gClefRect, out var fClefRect );

        List<RectF> rects = new();

        var fwidth = RectF.Zero;
        // When two voices on one staff have ChromaIndex values less than 3 apart, they are pushed
        // half a head width each way around x so the heads do not overlap; otherwise both use x.
        if ( Math.Abs( chord.Tenor.ChromaIndex - chord.Bass.ChromaIndex ) < 3 )
        {
            var fScaleFactor = FiveLineStaffRenderer.GetScaleFactor(fClefRect, options.FClefOptions );
            fwidth = canvas.GetWholeNoteBounds(fScaleFactor );
        }

        var brect = RenderNote( Clef.FClef, chord.Bass, x - fwidth.Width / 2, canvas, fClefRect, options,
            GetColor(voiceToHighlight, VoiceKind.Bass, options) );
        rects.Add( brect );

        var trect = RenderNote( Clef.FClef, chord.Tenor, x + fwidth.Width / 2, canvas, fClefRect, options,
            GetColor( voiceToHighlight, VoiceKind.Tenor, options ) );
        rects.Add( trect );

        var gwidth = RectF.Zero;
        if ( Math.Abs( chord.Soprano.ChromaIndex - chord.Alto.ChromaIndex ) < 3 )
        {
            var gScaleFactor = FiveLineStaffRenderer.GetScaleFactor( gClefRect, options.GClefOptions );
            gwidth = canvas.GetWholeNoteBounds(gScaleFactor );
        }

        var arect = RenderNote( Clef.GClef, chord.Alto, x - gwidth.Width / 2, canvas, gClefRect, options,
            GetColor( voiceToHighlight, VoiceKind.Alto, options ) );
        rects.Add( arect );

        var srect = RenderNote( Clef.GClef, chord.Soprano, x + gwidth.Width / 2, canvas, gClefRect, options, 
            GetColor( voiceToHighlight, VoiceKind.Soprano, options ) );
        rects.Add( srect );

        return rects;
    }



    /// <summary>
    /// Any clef other than G or F draws nothing and returns RectF.Zero.
    /// </summary>
    public static RectF RenderNote( Clef clef, Note note, float x, IBravuraCanvas canvas, RectF rect, GrandStaffOptions options, Color noteColor )
    {
        return clef switch
        {
            Clef.GClef => FiveLineStaffRenderer.RenderNote( note, x, canvas, rect, options.GClefOptions, noteColor ),
            Clef.FClef => FiveLineStaffRenderer.RenderNote( note, x, canvas, rect, options.FClefOptions, noteColor ),
            _ => RectF.Zero
        };
    }

    public static void RenderRests( float x, IBravuraCanvas canvas, RectF rect, GrandStaffOptions options )
    {
        GetClefsRegions( rect, options, out var gClefRect, out var fClefRect );

        FiveLineStaffRenderer.RenderRest( 1, x, canvas, gClefRect, options.GClefOptions );
        FiveLineStaffRenderer.RenderRest( 3, x, canvas, gClefRect, options.GClefOptions );

        FiveLineStaffRenderer.RenderRest( 1, x, canvas, fClefRect, options.FClefOptions );
        FiveLineStaffRenderer.RenderRest( 3, x, canvas, fClefRect, options.FClefOptions );
    }

    private static Color GetColor( VoiceKind voiceToHighlight, VoiceKind voiceToDraw, GrandStaffOptions options )
    {
        return options.PenColor;
    }
}
