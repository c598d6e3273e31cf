/*
 * A reusable check box made of an inner CheckBox and a Label inside a Border, exposing its own
 * bindable FontSize, FramePadding, IsChecked and Text. Each property's change callback copies the
 * new value onto the matching inner control. IsChecked flows both ways. A tap toggles the inner
 * box, its event writes the new value back to IsChecked, and that callback raises CheckedChanged.
 * The OnPropertyChanged override repaints the border and label from application colour resources
 * whenever IsEnabled or IsChecked changes.
 */
namespace FourPartHarmony.Controls;

public partial class MyCheckBox : ContentView
{
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(propertyName: nameof(FontSize),
                                            returnType: typeof(double),
                                            declaringType: typeof(MyCheckBox),
                                            propertyChanged: OnFontSizeChanged);

    public static readonly BindableProperty FramePaddingProperty = BindableProperty.Create(
                                            propertyName: nameof(FramePadding),
                                            returnType: typeof(Thickness),
                                            declaringType: typeof(MyCheckBox),
                                            propertyChanged: OnFramePaddingChanged);

    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
                                            propertyName: nameof(IsChecked),
                                            returnType: typeof(bool),
                                            declaringType: typeof(MyCheckBox),
                                            propertyChanged: OnIsCheckedChanged);

    public static readonly BindableProperty TextProperty = BindableProperty.Create(
                                            propertyName: nameof(Text),
                                            returnType: typeof(string),
                                            declaringType: typeof(MyCheckBox),
                                            propertyChanged: OnTextChanged);

    public MyCheckBox()
    {
        InitializeComponent();

    }

    public event EventHandler<CheckedChangedEventArgs>? CheckedChanged;

    /// <summary>
    /// FontSizeConverter lets XAML set this property with named sizes as well as numbers.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
    public double FontSize
    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    public Thickness FramePadding
    {
        get => (Thickness)GetValue(FramePaddingProperty);
        set => SetValue(FramePaddingProperty, value);
    }

    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    public string? Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// SetValue on IsCheckedProperty also ends up here with the property's name, so a change to
    /// IsChecked from either direction repaints the control.
    /// </summary>
    protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        // Other property changes are skipped, so colours are only recomputed for these two
        // properties.
        if (propertyName == nameof(IsEnabled) || propertyName == nameof(IsChecked))
        {
            object res;
            // Disabled takes precedence. A disabled box uses the Disabled colours whether or not
            // it is checked, so there are three looks: disabled, enabled and checked, or enabled
            // and unchecked.
            if (this.IsEnabled)
            {
                if (IsChecked)
                {
                    // Each colour is read by its key from Application.Current.Resources, so the
                    // look follows whatever the app's resource dictionaries define for these keys.
                    Application.Current.Resources.TryGetValue("PrimaryContainer", out res);
                    this.border.BackgroundColor = (Color)res;
                    Application.Current.Resources.TryGetValue("Outline", out res);
                    this.border.Stroke = (Color)res;
                    Application.Current.Resources.TryGetValue("OnPrimaryContainer", out res);
                    this.label.TextColor = (Color)res;
                }
                else
                {
                    Application.Current.Resources.TryGetValue("Background", out res);
                    this.border.BackgroundColor = (Color)res;
                    Application.Current.Resources.TryGetValue("Outline", out res);
                    this.border.Stroke = (Color)res;
                    Application.Current.Resources.TryGetValue("OnBackground", out res);
                    this.label.TextColor = (Color)res;
                }
            }
            else
            {
                Application.Current.Resources.TryGetValue("Disabled", out res);
                this.border.BackgroundColor = (Color)res;
                Application.Current.Resources.TryGetValue("Disabled", out res);
                this.border.Stroke = (Color)res;
                Application.Current.Resources.TryGetValue("OnDisabled", out res);
                this.label.TextColor = (Color)res;
            }
        }
    }

    /// <summary>
    /// BindableProperty calls this only when the value actually changes. The type check ignores any
    /// other bindable object.
    /// </summary>
    private static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is MyCheckBox cb)
        {
            cb.label.FontSize = (double)newValue;
        }
    }

    private static void OnFramePaddingChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is MyCheckBox cb )
        {
            cb.border.Padding = (Thickness)newValue;
        }
    }

    /// <summary>
    /// Pushing the value into the inner box is what makes a bound or code-set IsChecked show on
    /// screen. If the inner box already holds that value, its own event does not fire again, so the
    /// loop with checkbox_CheckedChanged stops here.
    /// </summary>
    private static void OnIsCheckedChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is MyCheckBox cb)
        {
            cb.checkbox.IsChecked = (bool)newValue;
            // The event argument is read back from the inner box after the assignment, so it
            // matches what is displayed.
            cb.CheckedChanged?.Invoke(cb, new CheckedChangedEventArgs(cb.checkbox.IsChecked));
        }
    }

    private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is MyCheckBox cb)
        {
            cb.label.Text = (string)newValue;
        }
    }

    private void checkbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // A tap or a direct change on the inner box reaches IsChecked here, so bindings and the
        // recolouring see it; OnIsCheckedChanged raises CheckedChanged once for either path.
        this.IsChecked = e.Value;
    }

    /// <summary>
    /// Works out the control's container from whichever element received the tap. A Border's parent
    /// is used directly, and a ContentPresenter's grandparent is used instead.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        Element? parent = null;
        if (sender is Border border)
            parent = border.Parent;
        else if (sender is ContentPresenter presenter)
            parent = presenter.Parent.Parent;

        // A sender of any other type, or one with no parent, leaves the state unchanged.
        if (parent == null)
            return;

        // Every CheckBox among the container's direct logical children is flipped. Each flip then
        // runs through checkbox_CheckedChanged and OnIsCheckedChanged.
        foreach (var elem in ((IElementController)parent).LogicalChildren)
        {
            if (elem is CheckBox checkBox)
            {
                checkBox.IsChecked = !checkBox.IsChecked;
            }
        }
    }
}
