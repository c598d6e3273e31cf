/*
 * Shows a Roman numeral analysis with its chord symbol underneath, redrawing when Color, Chord,
 * Numeral or the background changes and raising Tapped when touched. RomanNumeralViewDrawable
 * paints into its own canvas sized in device pixels: a rule across the top, a rule above a bottom
 * chord band, the chord text scaled to fit that band, and the numeral rendered by
 * RomanNumeralRenderer into the space between. The result is then copied to the platform canvas.
 * Padding and LineHeight are static, so values set once apply to every instance.
 */
using Custom.CustomMauiGraphics;
using Custom.Engraving.Renderer;
using MusicLib.Common;
using System.Runtime.CompilerServices;

namespace FourPartHarmony.Controls;

public partial class RomanNumeralView
{
    private readonly RomanNumeralViewDrawable _drawable;

    public RomanNumeralView()
    {
        InitializeComponent();
        _drawable = new(this);
        GraphicsView.Drawable = _drawable;
    }

    #region View Properties
    //--------------------------------------------------------------------
    // Properties
    //--------------------------------------------------------------------
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(
        nameof(Color), typeof(Color), typeof(RomanNumeralView), default(Color), BindingMode.TwoWay,
        propertyChanged: InvalidateControl);

    public static readonly BindableProperty ChordProperty = BindableProperty.Create(
        nameof(Chord), typeof(string), typeof(RomanNumeralView), default(string), BindingMode.TwoWay,
        propertyChanged: InvalidateControl);

    public static readonly BindableProperty NumeralProperty = BindableProperty.Create(
        nameof(Numeral), typeof(RomanNumeral), typeof(RomanNumeralView), default(RomanNumeral), BindingMode.TwoWay,
        propertyChanged: InvalidateControl);

    public Color? Color { get => GetValue(ColorProperty) as Color;
        set => SetValue(ColorProperty, value); }

    public string? Chord { get => GetValue(ChordProperty) as string;
        set => SetValue(ChordProperty, value); }

    public RomanNumeral? Numeral { get => GetValue(NumeralProperty) as RomanNumeral;
        set => SetValue(NumeralProperty, value); }

    #endregion

    //--------------------------------------------------------------------
    // Destructor
    //--------------------------------------------------------------------
    ~RomanNumeralView()
    {
        // Releases the drawable's cached canvas when the view is finalized.
        _drawable.Dispose();
    }

    //--------------------------------------------------------------------
    // Events
    //--------------------------------------------------------------------
    public event EventHandler? Tapped;

    protected override void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // BackgroundColor has no InvalidateControl callback here, but Draw uses it as the canvas
        // background, so a change to it must request a redraw.
        if (propertyName == "BackgroundColor")
        {
            GraphicsView.Invalidate();
        }
    }

    //--------------------------------------------------------------------
    // Bindable Events
    //--------------------------------------------------------------------
    private static void InvalidateControl(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (RomanNumeralView)bindable;
        control.GraphicsView.Invalidate();
    }

    //--------------------------------------------------------------------
    // UI Events
    //--------------------------------------------------------------------
    private void OnTapped(object? sender, TappedEventArgs e)
    {
        // The tap is forwarded with this view as sender, so handlers can tell which numeral was
        // tapped.
        Tapped?.Invoke(this, e);
    }
}

/// <summary>
/// Drawable handler for RomanNumeralView.
/// </summary>
/// <param name="view">View to render.</param>
internal class RomanNumeralViewDrawable(RomanNumeralView view) : DrawableBase(false), IDisposable
{
    private readonly RomanNumeralView _view = view;

    private IBravuraCanvas? _canvas;

    /// <summary>
    /// Gets or sets the padding for text.
    /// </summary>
    public static Thickness Padding { get; set; }

    /// <summary>
    /// Gets or sets the height of the lines.
    /// </summary>
    public static float LineHeight { get; set; }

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
        // The guard makes repeated Dispose calls harmless; the canvas is released only once.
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
        // The drawing area is scaled to device pixels before the canvas is set up; at DisplayScale
        // 2 a 100 by 200 area becomes 200 by 400.
        var actualRect = new RectF(0, 0, dirtyRect.Width * canvas.DisplayScale,
            dirtyRect.Height * canvas.DisplayScale);
        // The foreground comes from the app-wide OnBackground resource and is cast without a
        // fallback, so that resource has to exist and hold a Color.
        Application.Current!.Resources.TryGetValue("OnBackground", out var fg);
        _canvas = SetupCanvas(_canvas, actualRect, (Color)fg!, _view.BackgroundColor);
        if (_canvas == null)
        {
            return;
        }

        // Draw the outer rect.
        _canvas.SetColor(_view.Color);
        // The bottom two fifths of the height left after one line form the chord band; with height
        // 200 and LineHeight 10 the band is 76, so the second rule starts at 124.
        float chordBandHeight = (_canvas.Height - LineHeight) * 2 / 5;
        var rect = new RectF(0, 0, _canvas.Width, LineHeight + 1);
        _canvas.FillRectangle(rect, false);

        rect = new RectF(0, _canvas.Height - chordBandHeight, _canvas.Width, LineHeight);
        _canvas.FillRectangle(rect, false);

        _canvas.SetColor((Color)fg!);

        // Draw the chord symbol.
        var fontsize = 36;
        var chordHeight = chordBandHeight * 0.8f - LineHeight;
        RectF size = _canvas.GetTextBounds(_view.Chord!, fontsize);

        // The chord is measured at size 36 and scaled to fit both the canvas width and the band;
        // bounds of 120 by 40 on a 100-wide canvas with chordHeight 50.8 give scale min(0.83,
        // 1.27) = 0.83, about size 30.
        float scale = Math.Min(_canvas.Width / size.Width, chordHeight / size.Height);
        // Measured again at the final size so that the horizontal centring uses the scaled width.
        size = _canvas.GetTextBounds(_view.Chord!, fontsize * scale);

        // The baseline sits LineHeight above the bottom edge, inside the chord band.
        _canvas.DrawText(_view.Chord!, (_canvas.Width - size.Width) / 2F, _canvas.Height - LineHeight, fontsize * scale);

        // The numeral gets the space between the top rule and the chord band, shrunk by Padding on
        // every side.
        rect = new RectF((float)Padding.Left, (float)(Padding.Top + LineHeight),
            (float)(_canvas.Width - Padding.Left - Padding.Right), (float)(_canvas.Height - chordBandHeight - LineHeight
            - Padding.Top - Padding.Bottom));
        RomanNumeralRenderer.Render(_canvas, rect, _view.Numeral!);

        // Copies the pixel-sized canvas onto the platform canvas over the original dirty
        // rectangle.
        _canvas.CopyTo(canvas, dirtyRect);
    }
}
