/*
 * Paints a grand staff and its chords for one GrandStaffView on an offscreen canvas that is kept
 * between paints and then copied to the target canvas. Each Draw copies the view's current
 * settings into one static GrandStaffOptions shared by all instances. It then fits each clef's
 * range to the chords' voices, renders the staff and clefs, and places each chord or rest in an
 * equal-width slot after the clefs. Dispose releases the offscreen canvas.
 */
using System.Linq;

using Custom.CustomMauiGraphics;
using Custom.Engraving.Renderer;
using Custom.Engraving.Renderer.Options;

using Microsoft.Maui.Graphics;

using MusicLib.Theory;

namespace FourPartHarmony.Controls;

internal class GrandStaffViewDrawable : DrawableBase, IDisposable
{
    /// <summary>
    /// Static, so every drawable and the static Key property write to the same options; Draw
    /// overwrites the view-dependent fields on each call.
    /// </summary>
    private static readonly GrandStaffOptions _options;

    private readonly GrandStaffView _view;
    private IBravuraCanvas? _canvas;
    private bool disposedValue;

    static GrandStaffViewDrawable()
    {
        _options = new GrandStaffOptions();
    }

    public GrandStaffViewDrawable(GrandStaffView view)
    : base(true)
    {
        _view = view;
    }

    public static Key Key
    {
        get => _options.Key;

        set => _options.Key = value;
    }

    public int NumberOfChordsPerPage { get; set; }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    public override void Draw(ICanvas canvas, RectF dirtyRect)
    {
        _options.RenderClefs = _view.RenderClefs;
        _options.RenderKeySignature = _view.RenderKeySignature;
        _options.PenColor = _view.PenColor;

        // The view size is in device-independent units, and multiplying by DisplayScale gives the
        // pixel size of the offscreen canvas.
        RectF staffRect = new(
            0,
            0,
            (float)_view.Width * canvas.DisplayScale,
            (float)_view.Height * canvas.DisplayScale);

        // The previous canvas is passed in and the result stored, so one canvas is carried across
        // paints; the background is the highlight color when Colorify is on.
        _canvas = SetupCanvas(
            _canvas,
            staffRect,
            _view.PenColor,
            _view.Colorify ? _view.HighlightColor : _view.SheetColor);

        var chords = _view.Chords ?? [];
        // The voice ranges set the span each clef must show: bass to tenor on the F clef, alto to
        // soprano on the G clef. Rests have no notes; with no chord the clefs keep their plain span.
        var noted = chords.Where(x => x is not null).ToList();
        _options.FClefOptions.LowestNote = noted.Min(x => x.Bass);
        _options.FClefOptions.HighestNote = noted.Max(x => x.Tenor);

        _options.GClefOptions.LowestNote = noted.Min(x => x.Alto);
        _options.GClefOptions.HighestNote = noted.Max(x => x.Soprano);

        GrandStaffRenderer.Render(_canvas, staffRect, _options);

        GrandStaffRenderer.GetClefsRegions(
            staffRect,
            _options,
            out RectF gClefRegion,
            out RectF fClefRegion);

        float scale = FiveLineStaffRenderer.GetScaleFactor(gClefRegion, _options.GClefOptions);

        float clefsWidth = GrandStaffRenderer.GetClefsWidth(_canvas, _options) * scale;

        // Slot width is the space right of the clefs split into NumberOfChordsPerPage parts; for
        // example, a 1000 px canvas with 199 px of clefs and 4 chords per page gives (1000 - 199 +
        // 1) / 4 = 200.5 px.
        float chordWidth = (_canvas.Width - clefsWidth + 1) / NumberOfChordsPerPage;

        // The chord rect spans at least one page and grows past it when there are more chords than
        // fit on a page.
        RectF rect = new(
            0,
            0,
            chordWidth * Math.Max(chords.Count, NumberOfChordsPerPage),
            staffRect.Height);

        // Start at the centre of the first slot; each step below adds one slot width.
        float left = clefsWidth + chordWidth / 2;

        for (int i = 0; i < chords.Count; i++)
        {
            if (chords[i] is not null)
            {
                GrandStaffRenderer.RenderChord(chords[i], left, _canvas, rect, _options);
            }
            else
            {
                GrandStaffRenderer.RenderRests(left, _canvas, rect, _options);
            }

            left += chordWidth;
        }

        _canvas.CopyTo(canvas, dirtyRect);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                _canvas?.Dispose();
                _canvas = null;
            }

            disposedValue = true;
        }
    }
}
