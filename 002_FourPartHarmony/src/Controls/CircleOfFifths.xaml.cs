/*
 * Renders a circle of fifths through a drawable attached to the GraphicsView and keeps that
 * drawable in step with the bindable properties. Each property-changed callback copies the new
 * value onto the drawable and invalidates the view so it redraws. Selection runs both ways.
 * Setting SelectedKey looks up the matching segment number in SegmentInformation. A tap asks the
 * drawable which segment was hit, then sets SelectedKey from that segment's entry, so
 * SegmentInformation must be populated before either path is used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MusicLib.Theory;
using Color = Microsoft.Maui.Graphics.Color;

namespace FourPartHarmony.Controls;

public partial class CircleOfFifths : ContentView
{
    private readonly CircleOfFifthsDrawable _drawable;

    public static readonly BindableProperty HighlightColorProperty =
        BindableProperty.Create(nameof(HighlightColor), typeof(Color), typeof(CircleOfFifths), null,
            BindingMode.TwoWay, propertyChanged: OnHighlightColorChanged);

    public Color HighlightColor
    {
        get => GetValue(HighlightColorProperty) as Color;
        set => SetValue(HighlightColorProperty, value);
    }

    public static readonly BindableProperty SurfaceColorProperty =
        BindableProperty.Create(nameof(SurfaceColor), typeof(Color), typeof(CircleOfFifths), null, BindingMode.TwoWay,
            propertyChanged: OnSurfaceColorChanged);

    public Color SurfaceColor
    {
        get => GetValue(SurfaceColorProperty) as Color;
        set => SetValue(SurfaceColorProperty, value);
    }

    public static readonly BindableProperty OnSurfaceColorProperty =
        BindableProperty.Create(nameof(OnSurfaceColor), typeof(Color), typeof(CircleOfFifths), null,
            BindingMode.TwoWay, propertyChanged: OnOnSurfaceColorChanged);

    public Color OnSurfaceColor
    {
        get => GetValue(OnSurfaceColorProperty) as Color;
        set => SetValue(OnSurfaceColorProperty, value);
    }

    public static readonly BindableProperty SegmentInformationProperty =
        BindableProperty.Create(nameof(SegmentInformation), typeof(List<SegmentInfo>), typeof(CircleOfFifths), null,
            BindingMode.TwoWay, propertyChanged: OnSegmentInformationChanged);

    public List<SegmentInfo> SegmentInformation
    {
        get => GetValue(SegmentInformationProperty) as List<SegmentInfo>;
        set => SetValue(SegmentInformationProperty, value);
    }

    /// <summary>
    /// With TwoWay binding, a key picked by tapping is pushed back to the bound source.
    /// </summary>
    public static readonly BindableProperty SelectedKeyProperty =
        BindableProperty.Create(nameof(SelectedKey), typeof(Key), typeof(CircleOfFifths), null, BindingMode.TwoWay,
            propertyChanged: OnSelectedKeyChanged);

    public Key SelectedKey
    {
        get => (Key)GetValue(SelectedKeyProperty);
        set => SetValue(SelectedKeyProperty, value);
    }

    
    public CircleOfFifths()
    {
        InitializeComponent();
        _drawable = new CircleOfFifthsDrawable();
        GraphicsView.Drawable = _drawable;
    }

    /// <summary>
    /// Disposes the drawable when the view is finalized. The null check covers a constructor that
    /// threw before the drawable was assigned.
    /// </summary>
    ~CircleOfFifths()
    {
        _drawable?.Dispose();
    }

    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        // BackgroundColor is inherited rather than declared here, so it has no propertyChanged
        // callback and is forwarded by name instead. No invalidate follows, so the new colour
        // shows on the next redraw.
        if (propertyName == nameof(BackgroundColor))
            _drawable.BackgroundColor = BackgroundColor;
    }

    private static void OnHighlightColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var c = (CircleOfFifths)bindable;
        c._drawable.HighlightColor = (Color)newValue;
        c.GraphicsView.Invalidate();
    }

    private static void OnSurfaceColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var c = (CircleOfFifths)bindable;
        c._drawable.SurfaceColor = (Color)newValue;
        c.GraphicsView.Invalidate();
    }

    private static void OnOnSurfaceColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var c = (CircleOfFifths)bindable;
        c._drawable.OnSurfaceColor = (Color)newValue;
        c.GraphicsView.Invalidate();
    }
    
    private static void OnSegmentInformationChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var c = (CircleOfFifths)bindable;
        c._drawable.SegmentInformation = (List<SegmentInfo>)newValue;
        c.GraphicsView.Invalidate();
    }

    private static void OnSelectedKeyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var c = (CircleOfFifths)bindable;
        var key = (Key)newValue;
        // SegmentInformation must be non-null and hold an entry for the key, because First throws
        // when nothing matches. With duplicate keys, the first listed entry wins.
        c._drawable.SelectedSegment = c.SegmentInformation
            .Where(i => i.Key == key)
            .Select(x => x.SegmentNo)
            .First();
        c.GraphicsView.Invalidate();
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        var point = e.GetPosition(GraphicsView);
        // Returns a nullable segment number. Null means the tap hit no segment, and then the
        // selection is left unchanged.
        var segment = _drawable.SetSegment(point);
        if (segment != null)
        {
            // Set directly because SetValue fires OnSelectedKeyChanged only when the key actually
            // changes. This also highlights a segment that has no entry in SegmentInformation.
            _drawable.SelectedSegment = (int)segment;
            var info = SegmentInformation.Find(i => i.SegmentNo == segment);
            if (info != null) SelectedKey = info.Key;
            GraphicsView.Invalidate();
        }
    }
}
