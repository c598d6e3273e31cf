/*
 * Draws a sequence of four-voice chords on a grand staff inside a control. The clefs and key
 * signature go onto one canvas that stays still, and the chords go onto a wider strip canvas that
 * scrolls sideways and is copied beside the clefs. Draw gives each chord an equal column, records
 * the pixel bounds of each chord and each note, marks voice-leading errors, clamps the scroll
 * offset and paints a scroll bar. Pan, ScrollSelectionIntoView, TrySelectChord and TrySelectNote
 * all read or change state that the last Draw left behind, so taps are tested against what was
 * drawn most recently.
 */
using Common.Diagnostics;
using Custom.CustomMauiGraphics;
using Custom.Engraving.Renderer;
using Custom.Engraving.Renderer.Options;
using FphBase;
using FphBase.Options;
using MusicLib.Extensions;
using MusicLib.Theory;
using MusicLib.Theory.Chords;
using MusicLib.Theory.VoiceLeading.Rules;
using GestureStatus = Microsoft.Maui.GestureStatus;

namespace FourPartHarmony.Controls;

internal class VoiceLeadingViewDrawable : DrawableBase, IDisposable
{
    /// <summary>
    /// Static, so every instance shares it. Draw writes the pen colour, the clef note ranges and
    /// the render flags into it on each call, and the Key property reads and writes it.
    /// </summary>
    private static readonly GrandStaffOptions _options = new();

    /// <summary>
    /// Maps a chord index to its column rectangle in device pixels. The clef width is added and the
    /// scroll offset is not subtracted, which matches how TrySelectChord builds its tap point.
    /// </summary>
    private readonly Dictionary<int, RectF> _chordBounds;

    private readonly float _scrollBarHeight = DisplayOptions.Recalculate(5);

    /// <summary>
    /// Maps a chord index to its note rectangles in strip pixel coordinates, in the order bass,
    /// tenor, alto, soprano that GetVoiceIndex expects. Rests get no entry.
    /// </summary>
    private readonly Dictionary<int, List<RectF>> _notesBounds;

    private readonly VoiceLeadingView _view;

    private IBravuraCanvas? _canvas;

    private IBravuraCanvas? _chordsCanvas;

    /// <summary>
    /// Clef width in device pixels from the last Draw, kept for TrySelectNote.
    /// </summary>
    private int _beginOfStaff;

    /// <summary>
    /// Device scale from the last Draw. Pan and the tap tests use it to turn gesture units into
    /// pixels.
    /// </summary>
    private float _displayScale = 1F;

    /// <summary>
    /// How far the strip is scrolled, in strip pixels. Draw clamps it to the strip's range.
    /// </summary>
    private int _offsetX;

    /// <summary>
    /// Set by ScrollSelectionIntoView and cleared by the next Draw once it has acted on it.
    /// </summary>
    private bool _scrollIntoView;

    /// <summary>
    /// The scroll offset when a pan starts. Pan measures from it because TotalX is cumulative.
    /// </summary>
    private int _tempOffsetX;

    private bool disposedValue;

    public VoiceLeadingViewDrawable(VoiceLeadingView view) : base(false)
    {
        _view = view;
        _notesBounds = new Dictionary<int, List<RectF>>();
        _chordBounds = new Dictionary<int, RectF>();
    }

    /// <summary>
    /// Backed by the static options, so setting it on one drawable changes the key for all of them.
    /// </summary>
    public static MusicLib.Theory.Key Key { get => _options.Key; set => _options.Key = value; }

    // Listed ratios scale through Recalculate; any other ratio gets a fixed, unscaled 50.
    public float ReferenceRomanNumeralHeight => DisplayOptions.AspectRatio switch
    {
        AspectRatio.ASPECT32 => DisplayOptions.Recalculate(22),
        AspectRatio.ASPECT43 => DisplayOptions.Recalculate(22),
        AspectRatio.ASPECT53 => DisplayOptions.Recalculate(26),
        AspectRatio.ASPECT169 => DisplayOptions.Recalculate(28),
        AspectRatio.ASPECT1610 => DisplayOptions.Recalculate(26),
        AspectRatio.ASPECT209 => DisplayOptions.Recalculate(32),
        _ => 50,
    };

    public int NumberOfChordsPerPage { get; set; }

    /// <summary>
    /// In Single mode Draw passes the selected voice of this chord to the renderer. In Multiple
    /// mode it draws a rectangle around the chord's column.
    /// </summary>
    public int SelectedChordIndex { get; set; }

    public SelectionMode SelectionMode { get; set; }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public override void Draw(ICanvas canvas, RectF dirtyRect)
    {
        _displayScale = canvas.DisplayScale;

        _options.PenColor = _view.PenColor;

        // Both offscreen canvases work in device pixels. Sizes are divided by DisplayScale again
        // when they are copied back onto the control canvas.
        RectF canvasRect = new(0, 0, dirtyRect.Width * canvas.DisplayScale, dirtyRect.Height * canvas.DisplayScale);
        _canvas = SetupCanvas(_canvas, canvasRect, _view.PenColor, _view.SheetColor);

        RectF bounds = new(0, 0, _canvas.Width, _canvas.Height);
        if (_view.ShowRomanNumeral)
        {
            // Reserves a band under the staff for the roman numerals.
            bounds.Height -= ReferenceRomanNumeralHeight * canvas.DisplayScale;
        }

        // Rests have no notes; with no chord the clefs keep their plain span.
        var noted = _view.Chords.Where(x => x != null).ToList();
        _options.FClefOptions.LowestNote = noted.Min(x => x.Bass);
        _options.FClefOptions.HighestNote = noted.Max(x => x.Tenor);
        _options.GClefOptions.LowestNote = noted.Min(x => x.Alto);
        _options.GClefOptions.HighestNote = noted.Max(x => x.Soprano);

        // Renders the full staff, but later only the clef part of this canvas is copied to the
        // screen.
        GrandStaffRenderer.Render(_canvas, bounds, _options);

        GrandStaffRenderer.GetClefsRegions(bounds, _options, out RectF GStaffClef, out RectF FStaffClef);
        float scaleFactor = FiveLineStaffRenderer.GetScaleFactor(GStaffClef, _options.GClefOptions);
        int beginOfStaff = _beginOfStaff = (int)Math.Round(GrandStaffRenderer.GetClefsWidth(_canvas, _options) * scaleFactor, 0);

        // Visible strip width is trimmed to whole columns. Example: canvas 1000 and clefs 200 give
        // 801; with 4 per page a column is 200 and the width becomes 800.
        int newWidth = (int)_canvas.Width - beginOfStaff + 1;
        int columnWidth = newWidth / NumberOfChordsPerPage;
        newWidth = columnWidth * NumberOfChordsPerPage;

        // The strip is at least one page wide, so a short sequence still fills the view. Example:
        // 3 chords at 4 per page with 200-pixel columns give 800.
        RectF stripBounds = new(0, 0, columnWidth * Math.Max(_view.Chords.Count, NumberOfChordsPerPage), _canvas.Height);
        IBravuraCanvas chordsTempCanvas = _chordsCanvas = SetupCanvas(_chordsCanvas, stripBounds, _view.PenColor, _view.SheetColor);
        // The height is cut only after SetupCanvas, so the canvas keeps its full height for the
        // numerals while the staff bounds leave that band out.
        if (_view.ShowRomanNumeral)
        {
            stripBounds.Height -= ReferenceRomanNumeralHeight * canvas.DisplayScale;
        }

        // Draws bare staff lines on the strip. The flags must be set back afterwards because the
        // options are static and the next Draw needs clefs on the fixed canvas.
        _options.RenderClefs = false;
        _options.RenderKeySignature = false;
        _options.StartBarLine = false;
        GrandStaffRenderer.Render(chordsTempCanvas, stripBounds, _options);
        _options.RenderClefs = true;
        _options.RenderKeySignature = true;
        _options.StartBarLine = true;

        _notesBounds.Clear();
        _chordBounds.Clear();

        float halfColumnWidth = columnWidth / 2F;
        // Each chord is centred in its column. With 200-pixel columns the centres are at 100, 300,
        // 500 and so on.
        int currentPosition = (int)halfColumnWidth; // start position for chord
        for (int chordIndex = 0; chordIndex < _view.Chords.Count; chordIndex++)
        {
            if (_view.Chords[chordIndex] != null)
            {
                VoiceKind selectedVoice = VoiceKind.Undefined;
                if (SelectionMode == SelectionMode.Single && SelectedChordIndex == chordIndex)
                {
                    selectedVoice = _view.SelectedVoiceKind;
                }

                _notesBounds[chordIndex] = GrandStaffRenderer.RenderChord(
                    _view.Chords[chordIndex],
                    currentPosition,
                    chordsTempCanvas,
                    stripBounds,
                    _options,
                    selectedVoice);
                // The column rectangle is inset by 1 pixel and is in strip coordinates.
                // _chordBounds shifts it by the clef width for hit testing.
                RectF chordRect = new(currentPosition - halfColumnWidth + 1, 1, columnWidth - 2, stripBounds.Height - 2);
                _chordBounds[chordIndex] = new RectF(
                    beginOfStaff + chordRect.X,
                    chordRect.Y,
                    chordRect.Width,
                    chordRect.Height);

                if (SelectionMode == SelectionMode.Multiple && SelectedChordIndex == chordIndex)
                {
                    chordsTempCanvas.SetColor(_view.SelectionColor);
                    chordsTempCanvas.DrawRectangle(chordRect);
                }

                if (_view.ShowRomanNumeral)
                {
                    // When the chord's scale name differs from the key's scale type, its first
                    // three letters are added in lower case and in parentheses; a name such as
                    // "Dorian" would become "(dor)".
                    string nonScalar = _view.Chords[chordIndex].ScaleChord!.Scale.ScaleInfo.Name;
                    nonScalar = _view.Key.GetScaleType() == nonScalar
                        ? ""
                        : "(" + nonScalar[..3].ToLower() + ")";

                    // Placed 4 pixels under the column. Its height is the numeral band minus the
                    // margins, the scroll bar height and 2.
                    chordRect = new RectF(
                        chordRect.X,
                        chordRect.Bottom + 4,
                        chordRect.Width,
                        ReferenceRomanNumeralHeight * canvas.DisplayScale - 8 - _scrollBarHeight - 2);
                    chordsTempCanvas.SetColor(_view.SelectionColor);
                    RomanNumeralRenderer.Render(
                        chordsTempCanvas,
                        chordRect,
                        _view.Chords[chordIndex].RomanNumeral,
                        nonScalar);
                }
            }
            else
            {
                GrandStaffRenderer.RenderRests(currentPosition, chordsTempCanvas, stripBounds, _options);
            }

            currentPosition += columnWidth;
        }

        // Runs after the loop so that _notesBounds holds every chord before any error refers to
        // it.
        RenderErrors(chordsTempCanvas);

        // If the left edge of the selected column is outside the window, the window starts at that
        // column and then moves back one column at a time until it fits. Example: strip 1600,
        // window 800, column 200, index 7 gives 1400, then 1200, 1000 and 800, which shows columns
        // 4 to 7.
        if (_scrollIntoView)
        {
            int position;

            int selectedPosition = SelectedChordIndex * columnWidth;

            if (selectedPosition < _offsetX ||
                selectedPosition >= _offsetX + newWidth)
            {
                position = selectedPosition;

                while (position + newWidth > stripBounds.Width)
                {
                    position -= columnWidth;
                }

                _offsetX = position;
            }

            _scrollIntoView = false;
        }

        // Clamped on every draw, so a pan past either end snaps back here. The strip is never
        // narrower than the window, so the right clamp cannot go below zero; the left clamp
        // catches a negative offset from Pan.
        if (_offsetX + newWidth > stripBounds.Width)
        {
            _offsetX = (int)stripBounds.Width - newWidth;
        }

        if (_offsetX < 0)
        {
            _offsetX = 0;
        }

        canvas.SaveState();
        // The clip is in device-independent units. It stops just before the staff start, so the
        // staff this canvas drew past the clefs stays hidden.
        RectF clefsClip = new(0, 0, (beginOfStaff - 1) / canvas.DisplayScale, dirtyRect.Height);
        canvas.ClipRectangle(clefsClip);
        _canvas.CopyTo(canvas, dirtyRect);
        canvas.RestoreState();

        canvas.SaveState();
        // Clips the strip to the area from the staff start to the right edge, with one unit of
        // overlap.
        RectF clip = new(
            beginOfStaff / canvas.DisplayScale,
            0,
            dirtyRect.Width - (beginOfStaff / canvas.DisplayScale) + 1,
            dirtyRect.Height);
        canvas.ClipRectangle(clip);
        // The strip is shifted left by _offsetX. The height is the whole strip's, roman numeral band
        // included, so the numerals are copied too.
        RectF stripTarget = new(
            (beginOfStaff - _offsetX) / canvas.DisplayScale,
            0,
            stripBounds.Width / canvas.DisplayScale,
            chordsTempCanvas.Height / canvas.DisplayScale);
        chordsTempCanvas.CopyTo(canvas, stripTarget);
        canvas.RestoreState();

        // The bar's x is the offset scaled to the view width, and its width is the visible share
        // of the chords. Example: 4 per page and 8 chords give half the view width.
        RectF barBounds = new(
            (_offsetX * dirtyRect.Width) / Math.Max(dirtyRect.Width, stripBounds.Width),
            dirtyRect.Height - _scrollBarHeight,
            (dirtyRect.Width * NumberOfChordsPerPage) / Math.Max(NumberOfChordsPerPage, _view.Chords.Count),
            _scrollBarHeight);
        // Black at alpha 30 of 255, so the bar is a faint shade.
        canvas.FillColor = Color.FromRgba(0, 0, 0, 30);
        canvas.FillRectangle(barBounds);
    }

    /// <summary>
    /// A positive TotalX is a drag to the right, which lowers the offset and shows earlier chords.
    /// Completed keeps the last Running value. This method does not redraw, and Draw clamps the
    /// offset later.
    /// </summary>
    public void Pan(PanUpdatedEventArgs e)
    {
        if (e.StatusType == GestureStatus.Started)
        {
            _tempOffsetX = _offsetX;
        }
        else if (e.StatusType == GestureStatus.Running)
        {
            _offsetX = _tempOffsetX - (int)Math.Round(e.TotalX * _displayScale);
        }
        else if (e.StatusType == GestureStatus.Canceled)
        {
            _offsetX = _tempOffsetX;
        }

        DebugLogger.WriteLine($"PAN: {e.StatusType}: {e.GestureId}, {e.TotalX}, {e.TotalY}");
    }

    public void ScrollSelectionIntoView() => _scrollIntoView = true;

    public bool TrySelectChord(Point? point)
    {
        if (point == null)
        {
            return false;
        }

        // Scales to device pixels and adds the scroll offset, which puts the point in the same
        // frame as _chordBounds.
        PointF fPoint = new(
            ((float)point.Value.X * _displayScale) + _offsetX,
            (float)point.Value.Y * _displayScale);

        KeyValuePair<int, RectF> hit = _chordBounds.FirstOrDefault(x => x.Value.Contains(fPoint));
        // FirstOrDefault returns the default pair when nothing matches, so a miss is found by
        // comparing with it. Only the chord index is changed; the selected voice is left alone.
        if (hit.Equals(default(KeyValuePair<int, RectF>)))
        {
            return false;
        }

        SelectedChordIndex = hit.Key;
        _view.SelectedIndex = SelectedChordIndex;

        return true;
    }

    public bool TrySelectNote(Point? point)
    {
        if (point == null)
        {
            return false;
        }

        // Note bounds are in strip coordinates: scale to pixels, undo the scroll and take off the
        // clef width.
        PointF fPoint = new(((float)point.Value.X * _displayScale) + _offsetX - _beginOfStaff, (float)point.Value.Y * _displayScale);

        int? chordIndex = null;
        int? noteIndex = null;

        // The first note rectangle that contains the point wins, in the dictionary's enumeration
        // order.
        foreach (KeyValuePair<int, List<RectF>> keyValuePair in _notesBounds)
        {
            List<RectF> notes = keyValuePair.Value;
            for (int i = 0; i < notes.Count; i++)
            {
                RectF note = notes[i];
                if (note.Contains(fPoint))
                {
                    chordIndex = keyValuePair.Key;
                    noteIndex = i;

                    break;
                }
            }

            if (chordIndex.HasValue)
            {
                break;
            }
        }

        if (!chordIndex.HasValue)
        {
            return false;
        }

        SelectedChordIndex = chordIndex.Value;
        // Turns the note's position in the list back into a voice, following the order that
        // _notesBounds uses.
        _view.SelectedVoiceKind = noteIndex switch
        {
            0 => VoiceKind.Bass,
            1 => VoiceKind.Tenor,
            2 => VoiceKind.Alto,
            3 => VoiceKind.Soprano,
            _ => VoiceKind.Undefined,
        };
        _view.SelectedIndex = SelectedChordIndex;

        return true;
    }

    /// <summary>
    /// Only the two managed canvases are released. disposedValue makes any later call do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                _canvas?.Dispose();
                _canvas = null;
                _chordsCanvas?.Dispose();
                _chordsCanvas = null;
            }

            disposedValue = true;
        }
    }

    /// <summary>
    /// Outlines one note of a chord in the colour assigned to the error type.
    /// </summary>
    private static void DrawRectangle(
        IBravuraCanvas chordsCanvas,
        ErrorType errorType,
        List<RectF> notesBounds,
        VoiceKind voiceKind)
    {
        int iPart = GetVoiceIndex(voiceKind);

        chordsCanvas.SetColor(VoiceLeadingOptions.ErrorsColors[errorType]);
        chordsCanvas.DrawRectangle(notesBounds[iPart]);
    }

    /// <summary>
    /// Inverse of the note order in _notesBounds. Any other kind, Undefined included, falls to the
    /// soprano slot.
    /// </summary>
    private static int GetVoiceIndex(VoiceKind kind) => kind switch
    {
        VoiceKind.Bass => 0,
        VoiceKind.Tenor => 1,
        VoiceKind.Alto => 2,
        _ => 3,
    };

    /// <summary>
    /// Errors inside one chord outline the notes involved. Errors across two chords are first
    /// collected in lines, keyed by the pair of note rectangles, so that several errors on the same
    /// pair are drawn as spaced parallel lines instead of on top of each other. Save and Restore
    /// bring back the stroke width and colour.
    /// </summary>
    private void RenderErrors(IBravuraCanvas chordsCanvas)
    {
        //Check if there are any errors
        if (_view.Errors == null || !_view.Errors.Any())
        {
            return;
        }

        chordsCanvas.Save();
        chordsCanvas.SetStrokeWidth(4);
        Dictionary<Tuple<RectF, RectF>, List<ErrorType>>
            lines = new();
        //Cycle through all the check results
        foreach (CheckResult errorsByRule in _view.Errors)
        {
            chordsCanvas.SetColor(VoiceLeadingOptions.ErrorsColors[errorsByRule.ErrorType]);
            //Check errors within a single chord
            if (errorsByRule.Chords.Count == 1)
            {
                VoiceLeadingChord chord = errorsByRule.Chords[0];
                int chordIndex = _view.Chords.FindIndex(x => ReferenceEquals(x, chord));
                if (chordIndex != -1)
                {
                    //Cycle through all the voices that are broken
                    foreach ((VoiceKind Interval, VoiceKind Voice) voices in errorsByRule.Voices)
                    {
                        //Draw rectangle
                        DrawRectangle(chordsCanvas, errorsByRule.ErrorType, _notesBounds[chordIndex], voices.Interval);

                        // When the rule involves two voices, both notes are outlined and joined by
                        // a bracket 10 pixels to the right of the notes.
                        if (voices.Interval != voices.Voice)
                        {
                            DrawRectangle(chordsCanvas, errorsByRule.ErrorType, _notesBounds[chordIndex], voices.Voice);
                            //Draw lines
                            RectF rectangle1 = _notesBounds[chordIndex][GetVoiceIndex(voices.Interval)];
                            RectF rectangle2 = _notesBounds[chordIndex][GetVoiceIndex(voices.Voice)];
                            chordsCanvas.DrawLine(
                                rectangle1.Right,
                                rectangle1.Top + (rectangle1.Height / 2),
                                rectangle1.Right + 10,
                                rectangle1.Top + (rectangle1.Height / 2));
                            chordsCanvas.DrawLine(
                                rectangle1.Right + 10,
                                rectangle1.Top + (rectangle1.Height / 2),
                                rectangle2.Right + 10,
                                rectangle2.Top + (rectangle2.Height / 2));
                            chordsCanvas.DrawLine(
                                rectangle2.Right + 10,
                                rectangle2.Top + (rectangle2.Height / 2),
                                rectangle2.Right,
                                rectangle2.Top + (rectangle2.Height / 2));
                        }
                    }
                }
            }
            //Check parallels
            else if (errorsByRule.ErrorType == ErrorType.ParallelFifths
                     || errorsByRule.ErrorType == ErrorType.ParallelOctaves)
            {
                // For parallels each voice of the interval is linked to the same voice in the next
                // chord, which gives two lines for each entry.
                var chord1 = errorsByRule.Chords[0];
                var chord2 = errorsByRule.Chords[1];
                int chordIndex1 = _view.Chords.FindIndex(x => ReferenceEquals(x, chord1));
                int chordIndex2 = _view.Chords.FindIndex(x => ReferenceEquals(x, chord2));
                if (chordIndex1 != -1 && chordIndex2 != -1)
                {
                    //Cycle through all the voices that are broken
                    foreach ((VoiceKind Interval, VoiceKind Voice) voices in errorsByRule.Voices)
                    {
                        //Add to dictionary
                        RectF rectangle1 = _notesBounds[chordIndex1][GetVoiceIndex(voices.Interval)];
                        RectF rectangle2 = _notesBounds[chordIndex2][GetVoiceIndex(voices.Interval)];
                        AddToLinesDicrionary(
                            lines,
                            rectangle1,
                            rectangle2,
                            errorsByRule.ErrorType);
                        rectangle1 = _notesBounds[chordIndex1][GetVoiceIndex(voices.Voice)];
                        rectangle2 = _notesBounds[chordIndex2][GetVoiceIndex(voices.Voice)];
                        AddToLinesDicrionary(
                            lines,
                            rectangle1,
                            rectangle2,
                            errorsByRule.ErrorType);
                    }
                }
            }
            //Other
            else
            {
                // Other two-chord errors give one line, from the Interval voice in the first chord
                // to the Voice note in the second.
                var chord1 = errorsByRule.Chords[0];
                var chord2 = errorsByRule.Chords[1];
                int chordIndex1 = _view.Chords.FindIndex(x => ReferenceEquals(x, chord1));
                int chordIndex2 = _view.Chords.FindIndex(x => ReferenceEquals(x, chord2));
                if (chordIndex1 != -1 && chordIndex2 != -1)
                {
                    //Cycle through all the voices that are broken
                    foreach ((VoiceKind Interval, VoiceKind Voice) voices in errorsByRule.Voices)
                    {
                        //Add to dictionary
                        RectF rectangle1 = _notesBounds[chordIndex1][GetVoiceIndex(voices.Interval)];
                        RectF rectangle2 = _notesBounds[chordIndex2][GetVoiceIndex(voices.Voice)];
                        AddToLinesDicrionary(
                            lines,
                            rectangle1,
                            rectangle2,
                            errorsByRule.ErrorType);
                    }
                }
            }
        }

        //Draw lines
        foreach (KeyValuePair<Tuple<RectF, RectF>, List<ErrorType>> keyValuePair in lines)
        {
            RectF rectangle1 = keyValuePair.Key.Item1;
            RectF rectangle2 = keyValuePair.Key.Item2;
            // The lines for one pair are spread evenly over the note height. Example: 2 errors put
            // lines at 1/3 and 2/3 of it.
            int count = keyValuePair.Value.Count;
            for (int i = 0; i < count; i++)
            {
                chordsCanvas.SetColor(VoiceLeadingOptions.ErrorsColors[keyValuePair.Value[i]]);
                chordsCanvas.DrawLine(
                    rectangle1.Right,
                    rectangle1.Top + ((rectangle1.Height / (count + 1)) * (i + 1)),
                    rectangle2.Left,
                    rectangle2.Top + ((rectangle2.Height / (count + 1)) * (i + 1)));
            }
        }

        chordsCanvas.Restore();
    }

    private void AddToLinesDicrionary(
        Dictionary<Tuple<RectF, RectF>, List<ErrorType>> dict,
        RectF note1,
        RectF note2,
        ErrorType errorType)
    {
        // Tuples compare by their items, so the same pair of rectangles reached by different rules
        // shares one list of error types.
        Tuple<RectF, RectF> pair = Tuple.Create(note1, note2);
        if (!dict.ContainsKey(pair))
        {
            dict[pair] = new List<ErrorType>();
        }

        dict[pair].Add(errorType);
    }
}
