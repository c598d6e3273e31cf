/*
 * Draws a strip of piano keys covering the bound Range and lets a tap select one key. The view
 * holds bindable properties and hands itself to PianoKeysViewDrawable, and most property changes
 * go through InvalidateControl, which triggers a redraw. On each Draw with a Range, the drawable
 * rebuilds Keys, a map from chroma to key rectangle, through CalcRegions. It then paints white
 * keys, black keys and optional letters on its own canvas and copies that canvas out. The tap
 * handler hit-tests the same Keys map, so taps only take effect after such a draw, and a hit
 * replaces Selected with that single key.
 */
using Custom.CustomMauiGraphics;
using Microsoft.Maui.Graphics;
using MusicLib.Common;
using MusicLib.Extensions;
using MusicLib.Piano;
using MusicLib.Theory;

namespace FourPartHarmony.Controls;

public partial class PianoKeysView
{
    /// <summary>
    /// Created in the constructor and kept for the view's lifetime; its Keys map is what ties the
    /// drawn rectangles to the tap hit-test.
    /// </summary>
    private readonly PianoKeysViewDrawable _drawable;

    public PianoKeysView()
    {
        InitializeComponent();
        // InitializeComponent has to run first because it creates the GraphicsView that receives
        // the drawable on the next line.
        _drawable = new(this);
        GraphicsView.Drawable = _drawable;
    }

    #region View Properties
    //--------------------------------------------------------------------
    // Properties
    //--------------------------------------------------------------------
    public static readonly BindableProperty DimmedColorProperty = BindableProperty.Create(
        nameof(DimmedColor), typeof(Color), typeof(PianoKeysView), default(Color), BindingMode.TwoWay,
        propertyChanged: InvalidateControl);

    public static readonly BindableProperty HighlightColorProperty = BindableProperty.Create(
        nameof(HighlightColor), typeof(Color), typeof(PianoKeysView), default(Color), BindingMode.TwoWay,
        propertyChanged: InvalidateControl);

    /// <summary>
    /// Unlike the other properties, Mode has no change callback, so setting it does not redraw the
    /// keys by itself.
    /// </summary>
    public static readonly BindableProperty ModeProperty = BindableProperty.Create(
        nameof(Mode), typeof(PianoKeysMode), typeof(PianoKeysView),
        defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty RangeProperty = BindableProperty.Create(
        nameof(Range), typeof(InstrumentRange), typeof(PianoKeysView), default(InstrumentRange), BindingMode.TwoWay,
        propertyChanged: InvalidateControl);

    /// <summary>
    /// When a chroma is in both SelectedDimmed and Selected, Draw checks Selected first, so the
    /// highlight color wins.
    /// </summary>
    public static readonly BindableProperty SelectedDimmedProperty =
         BindableProperty.Create(nameof(SelectedDimmed), typeof(List<int>), typeof(PianoKeysView),
        default(List<int>), BindingMode.TwoWay, propertyChanged: InvalidateControl);

    public static readonly BindableProperty SelectedProperty = BindableProperty.Create(
        nameof(Selected), typeof(List<int>), typeof(PianoKeysView), default(List<int>), BindingMode.TwoWay,
        propertyChanged: InvalidateControl);

    public static readonly BindableProperty ShowLettersProperty = BindableProperty.Create(
        nameof(ShowLetters), typeof(bool), typeof(PianoKeysView), null, BindingMode.TwoWay,
        propertyChanged: InvalidateControl);

    public Color DimmedColor { get => GetValue(DimmedColorProperty) as Color;
        set => SetValue(DimmedColorProperty, value); }

    public Color HighlightColor { get => GetValue(HighlightColorProperty) as Color;
        set => SetValue(HighlightColorProperty, value); }

    public PianoKeysMode Mode { get => (PianoKeysMode)GetValue(ModeProperty);
        set => SetValue(ModeProperty, value); }

    public InstrumentRange? Range { get => GetValue(RangeProperty) as InstrumentRange;
        set => SetValue(RangeProperty, value); }

    public List<int>? Selected { get => GetValue(SelectedProperty) as List<int>;
        set => SetValue(SelectedProperty, value); }

    public List<int>? SelectedDimmed { get => GetValue(SelectedDimmedProperty) as List<int>;
        set => SetValue(SelectedDimmedProperty, value); }

    public bool ShowLetters { get => (bool)GetValue(ShowLettersProperty);
        set => SetValue(ShowLettersProperty, value); }
    #endregion

    //--------------------------------------------------------------------
    // Destructor
    //--------------------------------------------------------------------
    ~PianoKeysView()
    {
        // The null-conditional matters because a finalizer can run on an object whose constructor
        // threw before _drawable was assigned.
        _drawable?.Dispose();
    }

    //--------------------------------------------------------------------
    // Bindable Events
    //--------------------------------------------------------------------
    private static void InvalidateControl(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (PianoKeysView)bindable;
        // Every bound property except Mode routes here; invalidating makes the GraphicsView call
        // Draw again, which also recomputes Keys.
        control.GraphicsView.Invalidate();
    }

    //--------------------------------------------------------------------
    // UI Events
    //--------------------------------------------------------------------
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Needed because popup may manipulate properties during destruction.
        if (_drawable.Keys?.Any() != true)
        {
            return;
        }

        // This is an inefficient algorithm, but the Draw algorithm can't be reverse engineered
        // to be determined from a point, so this is guaranteed to keep the draw and check
        // algorithms in sync. The offsets in the point and RectF are in different spaces.

        // First pass to detect black keys.
        int? key = null;
        // Black keys are tested first because their rectangles lie over the upper halves of
        // neighbouring white keys, so a tap there is inside both rectangles and a white-only test
        // would pick the white key.
        foreach (var kvp in _drawable.Keys)
        {
            if (PianoKey.IsBlack(kvp.Key))
            {
                // GetPosition can return null, in which case no rectangle is tested and key stays
                // unset.
                var point = e.GetPosition(this);
                if (point != null)
                {
                    var rect = kvp.Value;
                    if (rect.Contains((float)point.Value.X, (float)point.Value.Y))
                    {
                        key = kvp.Key;
                        break;
                    }
                }
            }
        }

        // Second pass to detect white keys.
        if (key == null)
        {
            // Only reached when no black key contains the point; the first white rectangle
            // containing it wins.
            foreach (var kvp in _drawable.Keys)
            {
                if (PianoKey.IsWhite(kvp.Key))
                {
                    var point = e.GetPosition(this);
                    if (point != null)
                    {
                        var rect = kvp.Value;
                        if (rect.Contains((float)point.Value.X, (float)point.Value.Y))
                        {
                            key = kvp.Key;
                            break;
                        }
                    }
                }
            }
        }

        if (key != null)
        {
            // A hit replaces the whole selection with a one-element list instead of adding to it,
            // and the new list also fires the property callback; a miss leaves Selected unchanged.
            Selected = [key.Value];
        }

        GraphicsView.Invalidate();
    }
}

/// <summary>
/// Drawable handler for PianoKeysView.
/// </summary>
/// <param name="view">View to render.</param>
internal class PianoKeysViewDrawable(PianoKeysView view) : DrawableBase(false), IDisposable
{
    private const int WhitesInOctave = 7; // 5 blacks in a 12-note octave
    private readonly PianoKeysView _view = view;

    private IBravuraCanvas? _canvas;

    /// <summary>
    /// Gets the dictionary of chromas and piano key rectangles.
    /// </summary>
    public Dictionary<int, RectF>? Keys { get; private set; }

    #region IDisposable methods
    //--------------------------------------------------------------------
    // IDisposable methods
    //--------------------------------------------------------------------
    private bool disposedValue = false;
    /// <summary>
    /// Free managed resources.
    /// </summary>
    /// <param name="disposing">True = closing and freeing managed resources.</param>
    protected virtual void Dispose(bool disposing)
    {
        // The disposedValue guard makes repeated Dispose calls harmless: the canvas is released
        // once and then nulled.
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
    /// <summary>
    /// Free all resources.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion

    //--------------------------------------------------------------------
    // Overrides
    //--------------------------------------------------------------------
    /// <summary>
    /// Draw the control.
    /// </summary>
    /// <param name="canvas">Canvas object to draw on.</param>
    /// <param name="dirtyRect">Rectangle area to draw.</param>
    public override void Draw(ICanvas canvas, RectF dirtyRect)
    {
        // SetupCanvas is given the previous canvas so it can be reused across draws, with black as
        // foreground and white as background; it is stored before the Range check so the cache is
        // kept even when nothing is drawn.
        _canvas = SetupCanvas(_canvas, dirtyRect, Colors.Black, Colors.White);
        if (_view.Range == null)
        {
            // Without a Range, Keys keeps whatever the last draw built and nothing is copied to
            // the output canvas.
            return;
        }

        // Keys is rebuilt on every draw, so its rectangles follow the current view size and Range.
        CalcRegions(dirtyRect);

        _canvas.FillRectangle(dirtyRect.Left, dirtyRect.Top, dirtyRect.Right, dirtyRect.Bottom, false);

        // Draw the white keys.
        foreach (var key in Keys!.Where(x => PianoKey.IsWhite(x.Key)))
        {
            // Selected beats SelectedDimmed, and any other white key is filled white; each white
            // key sets its own background color before filling.
            if (_view.Selected?.Any(x => x == key.Key) == true)
            {
                _canvas.SetBackgroundColor(_view.HighlightColor);
            }
            else if (_view.SelectedDimmed?.Any(x => x == key.Key) == true)
            {
                _canvas.SetBackgroundColor(_view.DimmedColor);
            }
            else
            {
                _canvas.SetBackgroundColor(Colors.White);
            }
            _canvas.FillRectangle(key.Value, true);
        }

        // Draw the black keys.
        _canvas.SetColor(Colors.Black);
        // Black keys are painted after all white keys so they cover the upper halves of the white
        // rectangles they straddle.
        foreach (var key in Keys!.Where(x => PianoKey.IsBlack(x.Key)))
        {
            if (_view.Selected?.Any(x => x == key.Key) == true)
            {
                _canvas.SetBackgroundColor(_view.HighlightColor);
                _canvas.FillRectangle(key.Value, true);
            }
            else if (_view.SelectedDimmed?.Any(x => x == key.Key) == true)
            {
                _canvas.SetBackgroundColor(_view.DimmedColor);
                _canvas.FillRectangle(key.Value, true);
            }
            else
            {
                // Unselected black keys are filled with the false flag after
                // SetColor(Colors.Black) above, whereas the selected cases set a background color
                // and pass true.
                _canvas.FillRectangle(key.Value, false);
            }
        }

        // Draw the letter names.
        if (_view.ShowLetters)
        {
            foreach(var key in Keys!)
            {
                if (PianoKey.IsBlack(key.Key))
                {
                    _canvas.SetColor(Colors.White);
                }
                else
                {
                    _canvas.SetColor(Colors.Black);
                }

                int chroma = key.Key;

                // Use sharps or flats.
                Accidental accidental = KeySelectorPopupViewModel.Instance.SelectedKey.GetAccidental();
                // A Natural result is replaced by Flat, so a key signature with no accidentals
                // names black keys with flats.
                if (accidental == Accidental.Natural)
                {
                    accidental = Accidental.Flat;
                }

                var note = Note.FromChroma(chroma, accidental); // Use preferred sharp or flat notation
                var rect = key.Value;
                // If the width is changed, change the positioning also.
                float wid = _canvas.MeasureText(note.ToString(), rect.Width / 2);
                // Text size is half the key width, centred horizontally, with its baseline half a
                // key width above the key's bottom; a 100-wide white key gets size 50 with the
                // baseline 50 above the bottom, and black keys, at 0.8 of a white width, get
                // smaller letters.
                _canvas.DrawText(note.ToString(), rect.X + (rect.Width - wid) / 2, rect.Bottom - rect.Width / 2,
                    rect.Width / 2);
            }
        }

        // All drawing went to the cached canvas; this copies it onto the platform canvas in one
        // step.
        _canvas.CopyTo(canvas, dirtyRect);
    }

    // Calculates the rectangles of the keys in the range.
    private void CalcRegions(RectF dirtyRect)
    {
        // Both ends are moved outward to white chromas, so the strip begins and ends with a white
        // key and x has advanced before the first black key is placed.
        int low = PianoKey.GetClosestLowerWhiteChroma(_view.Range!.SafeLow);
        int high = PianoKey.GetClosestHigherWhiteChroma(_view.Range!.SafeHigh);
        // The white keys in the range are counted; for one octave plus the end key this gives 8.
        int whites = Enumerable.Range(low, high - low + 1).Count(PianoKey.IsWhite);

        // Only white keys share the width; an 800-wide area with 8 whites gives each white key
        // 100.
        float whiteWidth = (dirtyRect.Right - dirtyRect.Left) / whites;
        float x = dirtyRect.Left;
        // A fresh dictionary on each call; the loop visits each chroma once, so Add never sees a
        // duplicate.
        Keys = [];
        for (int chroma = low; chroma <= high; chroma++)
        {
            if (PianoKey.IsWhite(chroma))
            {
                var whiteKey = RectF.FromLTRB(x, dirtyRect.Top, x + whiteWidth, dirtyRect.Bottom);
                Keys.Add(chroma, whiteKey);
                x += whiteWidth;
            }

            if (PianoKey.IsBlack(chroma))
            {
                // x has already moved past the previous white key, so the black key is centred on
                // that boundary: with whiteWidth 100 and x at 100 it spans 60 to 140 and reaches
                // down to half the area's height.
                var blackKey = RectF.FromLTRB(x - whiteWidth * 0.4f, dirtyRect.Top, x + whiteWidth * 0.4f,
                    dirtyRect.Bottom - (dirtyRect.Bottom - dirtyRect.Top) / 2);
                Keys.Add(chroma, blackKey);
            }
        }
    }
}
