/*
 * A .NET MAUI content view that shows a caption and a value inside a border, and raises Clicked
 * when it is tapped while enabled. Each bindable property has a static change callback that copies
 * the new value onto a child element built by InitializeComponent: captionLabel, valueLabel or
 * border. Nothing is read back from those children. The OnPropertyChanged override recolors the
 * border and both labels from application resources whenever IsEnabled changes. The tap handler
 * checks IsEnabled again before raising Clicked.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Shapes;

namespace FourPartHarmony.Controls;

public partial class SelectorButton: ContentView
{
    /// <summary>
    /// No default value is given, so Caption starts as null and the callback does not run until a
    /// value is assigned. Until then the label keeps whatever text the XAML gives it.
    /// </summary>
    public static readonly BindableProperty CaptionProperty = BindableProperty.Create(
        "Caption",
        typeof(string),
        typeof(SelectorButton),
        propertyChanged: OnCaptionChanged
    );

    /// <summary>
    /// Without a default this is 0f, and a change callback only runs when the value differs from
    /// that. So the caption label keeps its XAML font size until CaptionSize is set to something
    /// other than zero.
    /// </summary>
    public static readonly BindableProperty CaptionSizeProperty = BindableProperty.Create(
        "CaptionSize",
        typeof(float),
        typeof(SelectorButton),
        propertyChanged: OnCaptionSizeChanged
    );

    public static readonly BindableProperty FrameMarginProperty = BindableProperty.Create(
        "FrameMargin",
        typeof(Thickness),
        typeof(SelectorButton),
        propertyChanged: OnFrameMarginChanged
    );

    public static readonly BindableProperty FramePaddingProperty = BindableProperty.Create(
        "FramePadding",
        typeof(Thickness),
        typeof(SelectorButton),
        propertyChanged: OnFramePaddingChanged
    );

    public static readonly BindableProperty FrameRoundsProperty = BindableProperty.Create(
        "FrameRounds",
        typeof(IShape),
        typeof(SelectorButton),
        propertyChanged: OnFrameRoundsChanged
    );

    public static readonly BindableProperty ValueProperty = BindableProperty.Create(
        "Value",
        typeof(string),
        typeof(SelectorButton),
        propertyChanged: OnValueChanged
    );

    public static readonly BindableProperty ValueSizeProperty = BindableProperty.Create(
        "ValueSize",
        typeof(float),
        typeof(SelectorButton),
        propertyChanged: OnValueSizeChanged
    );

    /// <summary>
    /// The named children that every change callback writes to are created here.
    /// </summary>
    public SelectorButton()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Raised only from the tap handler. The sender is this control, and the args are the
    /// TappedEventArgs passed through as plain EventArgs.
    /// </summary>
    public event EventHandler Clicked;

    #region properties

    public string Caption
    {
        get => GetValue(CaptionProperty) as string;
        set => SetValue(CaptionProperty, value);
    }

    public float CaptionSize
    {
        get => (float)GetValue(CaptionSizeProperty);
        set => SetValue(CaptionSizeProperty, value);
    }

    public Thickness FrameMargin
    {
        get => (Thickness)GetValue(FrameMarginProperty);
        set => SetValue(FrameMarginProperty, value);
    }

    public Thickness FramePadding
    {
        get => (Thickness)GetValue(FramePaddingProperty);
        set => SetValue(FramePaddingProperty, value);
    }

    /// <summary>
    /// The converter lets XAML give the shape as a string, as it can for a Border's StrokeShape.
    /// </summary>
    [TypeConverter(typeof(StrokeShapeTypeConverter))]
    public IShape FrameRounds
    {
        get => (IShape)GetValue(FrameRoundsProperty);
        set => SetValue(FrameRoundsProperty, value);
    }

    public string Value
    {
        get => GetValue(ValueProperty) as string;
        set => SetValue(ValueProperty, value);
    }

    public float ValueSize
    {
        get => (float)GetValue(ValueSizeProperty);
        set => SetValue(ValueSizeProperty, value);
    }

    #endregion properties

    #region property-changed

    /// <summary>
    /// This runs for every property change, including the bindable properties above, so it filters
    /// by name.
    /// </summary>
    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == "IsEnabled")
        {
            // The colors only change when IsEnabled changes. Before its first change, the colors
            // come from the XAML.
            object Resource;
            if (IsEnabled)
            {
                //  IsEnabled: enabled
                Application.Current.Resources.TryGetValue("Primary", out Resource);
                // When enabled, the border and caption share the Primary color and the value text
                // uses Black.
                border.Stroke = (Color)Resource;
                captionLabel.TextColor = (Color)Resource;
                Application.Current.Resources.TryGetValue("Black", out Resource);
                valueLabel.TextColor = (Color)Resource;
            }
            else
            {
                //  IsEnabled: disabled
                Application.Current.Resources.TryGetValue("Neutral60", out Resource);
                // When disabled, the border uses Neutral60 and both labels share Neutral40.
                border.Stroke = (Color)Resource;
                Application.Current.Resources.TryGetValue("Neutral40", out Resource);
                captionLabel.TextColor = (Color)Resource;
                valueLabel.TextColor = (Color)Resource;
            }
        }
    }

    private static void OnCaptionChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The callbacks are static and shared by all instances, so the instance that changed
        // arrives as bindable and is cast back.
        SelectorButton This = (SelectorButton)bindable;
        This.captionLabel.Text = (string)newValue;
    }

    private static void OnCaptionSizeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        SelectorButton This = (SelectorButton)bindable;
        This.captionLabel.FontSize = (float)newValue;
    }

    private static void OnFrameMarginChanged(BindableObject bindable, object oldValue, object newValue)
    {
        SelectorButton This = (SelectorButton)bindable;
        This.border.Margin = (Thickness)newValue;
    }

    private static void OnFramePaddingChanged(BindableObject bindable, object oldValue, object newValue)
    {
        SelectorButton This = (SelectorButton)bindable;
        This.border.Padding = (Thickness)newValue;
    }

    private static void OnFrameRoundsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        SelectorButton This = (SelectorButton)bindable;
        // The value goes straight to the border's StrokeShape, so it controls the corner shape of
        // the frame.
        This.border.StrokeShape = (IShape)newValue;
    }

    private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
    {
        SelectorButton This = (SelectorButton)bindable;
        This.valueLabel.Text = (string)newValue;
    }

    private static void OnValueSizeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        SelectorButton This = (SelectorButton)bindable;
        This.valueLabel.FontSize = (float)newValue;
    }

    #endregion property-changed

    #region events

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Clicked is raised only when the control is enabled and has at least one subscriber.
        if (IsEnabled)
        {
            Clicked?.Invoke(this, e);
        }
    }
    #endregion events
}
