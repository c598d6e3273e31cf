/*
 * Code-behind for a grand staff control that draws a list of four-voice chords on a GraphicsView
 * through a GrandStaffViewDrawable. Each display setting is a bindable property, and changing one
 * invalidates the GraphicsView. That runs the drawable's Draw, which reads the current values back
 * from this view. Key and NumberOfChordsPerPage are instead pushed into the drawable when they
 * change, and Key goes into static state shared by every instance. Taps are passed on through the
 * Tapped event.
 */
using System.Windows.Input;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using MusicLib.Theory;

using Colors = Microsoft.Maui.Graphics.Colors;

namespace FourPartHarmony.Controls;

public partial class GrandStaffView
{
    /// <summary>
    /// Colors, chords and the clef and key-signature flags are read only during Draw, so their
    /// change callback just invalidates the GraphicsView and the next paint picks up the new value.
    /// </summary>
    public static readonly BindableProperty ColorifyProperty = BindableProperty.Create(
        nameof(Colorify),
        typeof(bool),
        typeof(GrandStaffView),
        propertyChanged: InvalidateControl);

    public static readonly BindableProperty HighlightColorProperty = BindableProperty.Create(
        nameof(HighlightColor),
        typeof(Color),
        typeof(GrandStaffView),
        propertyChanged: InvalidateControl);

    public static readonly BindableProperty ChordsProperty = BindableProperty.Create(
        nameof(Chords),
        typeof(List<VoiceLeadingChord>),
        typeof(GrandStaffView),
        propertyChanged: InvalidateControl);

    /// <summary>
    /// Unlike the other properties, Key is copied into the drawable's static options on change, so
    /// setting it on one view affects what every GrandStaffView draws next.
    /// </summary>
    public static readonly BindableProperty KeyProperty = BindableProperty.Create(
        nameof(Key),
        typeof(Key),
        typeof(GrandStaffView),
        propertyChanged: OnKeyChanged);

    /// <summary>
    /// Copied into the drawable on change, which divides the free staff width by it to size each
    /// chord slot.
    /// </summary>
    public static readonly BindableProperty NumberOfChordsPerPageProperty = BindableProperty.Create(
        nameof(NumberOfChordsPerPage),
        typeof(int),
        typeof(GrandStaffView),
        propertyChanged: OnNumberOfChordsPerPageChanged);

    public static readonly BindableProperty PenColorProperty = BindableProperty.Create(
        nameof(PenColor),
        typeof(Color),
        typeof(GrandStaffView),
        propertyChanged: InvalidateControl);

    public static readonly BindableProperty RenderClefsProperty = BindableProperty.Create(
        nameof(RenderClefs),
        typeof(bool),
        typeof(GrandStaffView),
        propertyChanged: InvalidateControl);

    public static readonly BindableProperty RenderKeySignatureProperty = BindableProperty.Create(
        nameof(RenderKeySignature),
        typeof(bool),
        typeof(GrandStaffView),
        propertyChanged: InvalidateControl);

    public static readonly BindableProperty SelectionColorProperty = BindableProperty.Create(
       nameof(SelectionColor),
       typeof(Color),
       typeof(GrandStaffView),
       propertyChanged: InvalidateControl);

    public static readonly BindableProperty SheetColorProperty = BindableProperty.Create(
        nameof(SheetColor),
        typeof(Color),
        typeof(GrandStaffView),
        propertyChanged: InvalidateControl);

    private readonly GrandStaffViewDrawable _drawable;

    public GrandStaffView()
    {
        // InitializeComponent must run first because it creates the named GraphicsView that
        // receives the drawable.
        InitializeComponent();
        _drawable = new GrandStaffViewDrawable(this);
        GraphicsView.Drawable = _drawable;
    }

    ~GrandStaffView()
    {
        // Releases the drawable's offscreen canvas when the view is finalized.
        _drawable?.Dispose();
    }

    public event EventHandler? Tapped;

    public bool Colorify
    {
        get => (bool)GetValue(ColorifyProperty);

        set => SetValue(ColorifyProperty, value);
    }

    public Color HighlightColor
    {
        get => (Color)GetValue(HighlightColorProperty);

        set => SetValue(HighlightColorProperty, value);
    }

    /// <summary>
    /// A value that is not a chord list reads back as null, and the drawable treats null as an
    /// empty list; null entries inside the list are drawn as rests.
    /// </summary>
    public List<VoiceLeadingChord>? Chords
    {
        get => GetValue(ChordsProperty) as List<VoiceLeadingChord>;

        set => SetValue(ChordsProperty, value);
    }

    public Key Key
    {
        get => (Key)GetValue(KeyProperty);
        set => SetValue(KeyProperty, value);
    }

    public int NumberOfChordsPerPage
    {
        get => (int)GetValue(NumberOfChordsPerPageProperty);
        set => SetValue(NumberOfChordsPerPageProperty, value);
    }

    public Color PenColor
    {
        get => (Color)GetValue(PenColorProperty);
        set => SetValue(PenColorProperty, value);
    }

    public bool RenderClefs
    {
        get => (bool)GetValue(RenderClefsProperty);
        set => SetValue(RenderClefsProperty, value);
    }

    public bool RenderKeySignature
    {
        get => (bool)GetValue(RenderKeySignatureProperty);
        set => SetValue(RenderKeySignatureProperty, value);
    }

    public Color SelectionColor
    {
        get => (Color)GetValue(SelectionColorProperty);
        set => SetValue(SelectionColorProperty, value);
    }

    public Color SheetColor
    {
        get => (Color)GetValue(SheetColorProperty);

        set => SetValue(SheetColorProperty, value);
    }

    private static void InvalidateControl(BindableObject bindable, object? oldValue, object? newValue)
    {
        // Invalidate only schedules a redraw; the drawable reads the property values at paint
        // time.
        var grandStaffView = (GrandStaffView)bindable;
        grandStaffView.GraphicsView.Invalidate();
    }

    private static void OnKeyChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        var staffView = (GrandStaffView)bindable;

        // Set on the drawable type rather than on this view's drawable, because the key lives in
        // static options.
        GrandStaffViewDrawable.Key = (MusicLib.Theory.Key)newValue!;
        staffView.GraphicsView.Invalidate();
    }

    private static void OnNumberOfChordsPerPageChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        var grandStaffView = (GrandStaffView)bindable;

        grandStaffView._drawable.NumberOfChordsPerPage = (int)newValue!;
        grandStaffView.GraphicsView.Invalidate();
    }

    private void OnTapped(object? sender, TappedEventArgs e)
    {
        // Re-raises the tap with this control as sender instead of the inner element.
        Tapped?.Invoke(this, e);
    }
}
