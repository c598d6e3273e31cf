/*
 * A tile-style radio button whose bindable properties copy font, text, margin, padding and outline
 * shape onto the inner `label` and `border`. It chooses its colors from application resources
 * according to whether it is enabled and checked. When it becomes checked, either by setting
 * IsChecked to true or by a tap, UpdateGroup unchecks every sibling MyRadioButton under the same
 * parent that shares its Group value. The `_updating` flag keeps that group pass from re-entering
 * itself. A tap on an enabled tile also raises Clicked once the group has been updated.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Shapes;

namespace FourPartHarmony.Controls;

public partial class MyRadioButton : ContentView
{
    public MyRadioButton()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each property that has a changed callback copies its new value straight onto the inner label
    /// or border, so a value set before the template exists never reaches those elements.
    /// </summary>
    public static readonly BindableProperty FontFamilyProperty =
                BindableProperty.Create(nameof(FontFamily), typeof(string),
                    typeof(MyRadioButton), defaultValue: null, propertyChanged: OnFontFamilyChanged);

    public string FontFamily
    {
        get => (string)GetValue(FontFamilyProperty);
        set => SetValue(FontFamilyProperty, value);
    }

    public static readonly BindableProperty FontSizeProperty =
                BindableProperty.Create(nameof(FontSize), typeof(double),
                    typeof(MyRadioButton), defaultValue: null, propertyChanged: OnFontSizeChanged);

    [TypeConverter(typeof(FontSizeConverter))]
    public double FontSize
    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    public static readonly BindableProperty FrameMarginProperty =
        BindableProperty.Create(nameof(FrameMargin), typeof(Thickness),
            typeof(MyRadioButton), defaultValue: null, propertyChanged: OnFrameMarginChanged);

    public Thickness FrameMargin
    {
        get => (Thickness)GetValue(FrameMarginProperty);
        set => SetValue(FrameMarginProperty, value);
    }

    public static readonly BindableProperty SelectedColorProperty =
        BindableProperty.Create(nameof(SelectedColor), typeof(Color),
            typeof(MyRadioButton), defaultValue: null, propertyChanged: OnSelectedColorChanged);

    public Color SelectedColor
    {
        get => (Color)GetValue(SelectedColorProperty);
        set => SetValue(SelectedColorProperty, value);
    }

    public static readonly BindableProperty FramePaddingProperty =
        BindableProperty.Create(nameof(FramePadding), typeof(Thickness),
            typeof(MyRadioButton), defaultValue: null, propertyChanged: OnFramePaddingChanged);

    public Thickness FramePadding
    {
        get => (Thickness)GetValue(FramePaddingProperty);
        set => SetValue(FramePaddingProperty, value);
    }

    /// <summary>
    /// Forwarded to border.StrokeShape, and the converter lets XAML give the outline shape as a
    /// string.
    /// </summary>
    public static readonly BindableProperty FrameRoundsProperty =
        BindableProperty.Create(nameof(FrameRounds), typeof(IShape),
            typeof(MyRadioButton), defaultValue: null, propertyChanged: OnFrameRoundsChanged);

    [TypeConverter(typeof(StrokeShapeTypeConverter))]
    public IShape FrameRounds
    {
        get => (IShape)GetValue(FrameRoundsProperty);
        set => SetValue(FrameRoundsProperty, value);
    }

    /// <summary>
    /// Group has no callback and is read only by UpdateGroup. Two tiles both left at null compare
    /// equal, so ungrouped siblings behave as one group.
    /// </summary>
    public static readonly BindableProperty GroupProperty =
    BindableProperty.Create(nameof(Group), typeof(string),
        typeof(MyRadioButton), defaultValue: null);

    public string Group
    {
        get => (string)GetValue(GroupProperty);
        set => SetValue(GroupProperty, value);
    }

    /// <summary>
    /// Set to true only while UpdateGroup runs, so the IsChecked writes it makes do not start
    /// another group pass.
    /// </summary>
    bool _updating = false;
    public static readonly BindableProperty IsCheckedProperty =
        BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(MyRadioButton),
            defaultValue: null, propertyChanged: OnIsCheckedChanged);

    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string),
            typeof(MyRadioButton), defaultValue: null, propertyChanged: OnTextChanged);

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Raised only from a tap on an enabled tile, and never when IsChecked is set from code or a
    /// binding.
    /// </summary>
    public event EventHandler? Clicked;

    /// <summary>
    /// ハンドラー
    /// </summary>
    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        // A change to IsEnabled or IsChecked alters the color state, so the colors are picked
        // again here rather than in the IsChecked callback.
        if (propertyName == nameof(IsEnabled) || propertyName == nameof(IsChecked))
        {
            // The color handler reads only this control's IsEnabled and IsChecked, so null old and
            // new values are enough.
            OnSelectedColorChanged(this, null, null);
        }
    }

    /// <summary>
    /// プロパティ変更ハンドラ
    /// </summary>
    static void OnFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var pThis = bindable as MyRadioButton;
        if (pThis == null) return;
        pThis.label.FontFamily = (string)newValue;
    }

    /// <summary>
    /// プロパティ変更ハンドラ
    /// </summary>
    static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var pThis = bindable as MyRadioButton;
        if (pThis == null) return;
        pThis.label.FontSize = (double)newValue;
    }

    /// <summary>
    /// プロパティ変更ハンドラ
    /// </summary>
    static void OnFrameMarginChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var pThis = bindable as MyRadioButton;
        if (pThis == null) return;
        pThis.border.Margin = (Thickness)newValue;
    }

    /// <summary>
    /// プロパティ変更ハンドラ
    /// </summary>
    static void OnFramePaddingChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var pThis = bindable as MyRadioButton;
        if (pThis == null) return;
        pThis.border.Padding = (Thickness)newValue;
    }

    /// <summary>
    /// プロパティ変更ハンドラ
    /// </summary>
    static void OnFrameRoundsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var pThis = bindable as MyRadioButton;
        if (pThis == null) return;
        pThis.border.StrokeShape = (IShape)newValue;
    }

    /// <summary>
    /// プロパティ変更ハンドラ
    /// </summary>
    static void OnIsCheckedChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var radioButton = bindable as MyRadioButton;
        // Only a change to true starts a group pass. Unchecking a tile leaves every sibling
        // unchanged, and changes made during UpdateGroup are ignored.
        if (!radioButton._updating && (bool)newValue)
        {
            UpdateGroup(radioButton);
        }
    }

    /// <summary>
    /// プロパティ変更ハンドラ
    /// </summary>
    static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var pThis = bindable as MyRadioButton;
        if (pThis == null) return;
        pThis.label.Text = (string)newValue;
    }

    /// <summary>
    /// プロパティ変更ハンドラ
    /// </summary>
    static void OnSelectedColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var pThis = bindable as MyRadioButton;
        // Named template elements are null until InitializeComponent assigns them, and property
        // callbacks can fire before that happens.
        if (pThis.border == null || pThis.label == null) return;
        
        // The colors come from fixed resource keys. Enabled and checked uses PrimaryContainer with
        // OnPrimaryContainer text, enabled and unchecked uses Background with OnBackground text,
        // and disabled uses Disabled with OnDisabled text whatever IsChecked is. All enabled
        // states draw the stroke in Outline.
        var resourceDictionary = Application.Current.Resources;
        object resource;
        if (pThis.IsEnabled)
        {
            if (pThis.IsChecked)
            {
                resourceDictionary.TryGetValue("PrimaryContainer", out resource);
                pThis.border.Background = (Color)resource;
                resourceDictionary.TryGetValue("Outline", out resource);
                pThis.border.Stroke = (Color)resource;
                resourceDictionary.TryGetValue("OnPrimaryContainer", out resource);
                pThis.label.TextColor = (Color)resource;
            }
            else
            {
                resourceDictionary.TryGetValue("Background", out resource);
                pThis.border.Background = (Color)resource;
                resourceDictionary.TryGetValue("Outline", out resource);
                pThis.border.Stroke = (Color)resource;
                resourceDictionary.TryGetValue("OnBackground", out resource);
                pThis.label.TextColor = (Color)resource;
            }
        }
        else
        {
            resourceDictionary.TryGetValue("Disabled", out resource);
            pThis.border.Background = (Color)resource;
            resourceDictionary.TryGetValue("Disabled", out resource);
            pThis.border.Stroke = (Color)resource;
            resourceDictionary.TryGetValue("OnDisabled", out resource);
            pThis.label.TextColor = (Color)resource;
        }
    }

    /// <summary>
    /// ラジオボタングループを更新
    /// </summary>
    static void UpdateGroup(MyRadioButton radioButton)
    {
        // The flag stops OnIsCheckedChanged from re-entering UpdateGroup when this method sets
        // IsChecked to true on this same tile.
        radioButton._updating = true;
        if (radioButton != null)
        {
            var parent = radioButton.Parent;
            if (parent != null)
            {
                // Only direct logical children of this tile's parent are scanned, so tiles in
                // different containers never affect each other even when their Group values match.
                var children = ((IElementController)parent).LogicalChildren;
                foreach (var child in children)
                {
                    MyRadioButton? rb = child as MyRadioButton;
                    if (rb != null &&
                        rb != radioButton &&
                        rb.IsChecked &&
                        (rb.Group == radioButton.Group))
                    {
                        // With `_updating` set only on the tile being checked, this write still
                        // calls the sibling's callback. That callback does nothing because the
                        // value is false.
                        rb.IsChecked = false;
                    }
                }
            }
            // If the tile was already checked, this write changes nothing. If it was unchecked,
            // the callback runs while `_updating` is true and returns without looping.
            radioButton.IsChecked = true;
        }
        // Cleared after the pass so that later external sets of IsChecked start a group pass
        // again.
        radioButton._updating = false;
    }
    /// <summary>
    /// The tap recognizer can be attached to the border or to a content presenter, so the handler
    /// walks up the parent chain to find the owning tile. The border is a direct child of that
    /// tile, and the presenter is its grandchild.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        MyRadioButton? radioButton = null;
        if (sender is Border border)
        {
            radioButton = border.Parent as MyRadioButton;
        }
        else if (sender is ContentPresenter contentPresenter)
        {
            radioButton = contentPresenter.Parent.Parent as MyRadioButton;
        }
        // Disabled tiles ignore taps. When the parent lookup finds nothing, the null-conditional
        // check yields false, so nothing happens.
        if (radioButton?.IsEnabled == true)
        {
            MyRadioButton.UpdateGroup(radioButton);
            // Raised after UpdateGroup, so handlers already see this tile as checked and its
            // siblings as unchecked. The sender is this control.
            this.Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
