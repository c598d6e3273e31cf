/*
 * Hosts a GraphicsView and hands all of its drawing to a VoiceLeadingViewDrawable, with bindable
 * properties that configure the display. Some property-changed callbacks push their value into the
 * drawable: selected index, chords per page, selection mode, and the key, which is stored
 * statically. The other callbacks only ask for a redraw. Taps are always raised as the Tapped
 * event, then become a note or chord selection depending on SelectionMode. Pan updates go straight
 * to the drawable, and GraphicsView.Invalidate runs after every property change, every pan update
 * and every tap that changed the selection.
 */
namespace FourPartHarmony.Controls;

using FphBase.DataClasses;

using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

using MusicLib.Theory;

using System;
using System.Collections.Generic;

/// <summary>
///     2025/3/5 Created.
/// </summary>
public partial class VoiceLeadingView : ContentView
{
    /// <summary>
    /// Owns the drawing and hit-testing state: selection, scroll position and chords per page. It
    /// is created once in the constructor and disposed in the finalizer.
    /// </summary>
    private readonly VoiceLeadingViewDrawable _drawable;

    /// <summary>
    ///     コントロールがタップされた際に発生する。
    /// </summary>
    public event EventHandler? Tapped;

    #region コンストラクタ

    /// <summary>
    ///     初期化する。
    /// </summary>
    public VoiceLeadingView()
    {
        // The GraphicsView element comes from the XAML, so InitializeComponent must run before the
        // drawable is attached to it.
        this.InitializeComponent();
        // The drawable gets this view, so it can read the view's properties, such as colours and
        // errors, that are not copied into it here.
        this._drawable = new(this);
        this.GraphicsView.Drawable = this._drawable;
    }

    /// <summary>
    ///     ファイナライザ。
    /// </summary>
    ~VoiceLeadingView()
    {
        // The null-conditional guards a finalizer running on an instance whose constructor threw
        // before the field was assigned.
        this._drawable?.Dispose();
    }

    #endregion

    #region GraphicsViewイベントハンドラ

    /// <summary>
    ///     コントロールがタップされた際に処理をする。
    /// </summary>
    /// <param name="sender">イベントの発生源</param>
    /// <param name="e">イベントの引数 </param>
    private void OnTapped(object? sender, TappedEventArgs e)
    {
        // Tapped is raised before the enabled and mode checks, so subscribers are notified even
        // when the control is disabled or SelectionMode is None.
        this.Tapped?.Invoke(this, e);

        if (!this.IsEnabled || this.SelectionMode == SelectionMode.None)
        {
            return;
        }

        // Single mode picks one note at the tap point. The drawable returns false when nothing was
        // hit or nothing changed, and then no redraw is requested.
        if (this.SelectionMode == SelectionMode.Single)
        {
            if (this._drawable.TrySelectNote(e.GetPosition(this)))
            {
                this.GraphicsView.Invalidate();
            }

            return;
        }

        // Multiple mode selects a whole chord at the tap point. Any SelectionMode value other than
        // None, Single or Multiple is ignored.
        if (this.SelectionMode == SelectionMode.Multiple)
        {
            if (this._drawable.TrySelectChord(e.GetPosition(this)))
            {
                this.GraphicsView.Invalidate();
            }

            return;
        }
    }

    /// <summary>
    ///     コントロールがパンされた際に処理をする。
    /// </summary>
    /// <param name="sender">イベントの発生源</param>
    /// <param name="e">イベントの引数 </param>
    private void PanGestureRecognizer_PanUpdated(object? sender, PanUpdatedEventArgs e)
    {
        // Every pan update, whatever its status, goes to the drawable, and a redraw follows
        // unconditionally so scrolling tracks the finger.
        this._drawable.Pan(e);

        this.GraphicsView.Invalidate();
    }

    #endregion

    #region コントロールの描画に影響を及ぼすバインド可能なプロパティ

    /// <summary>
    ///     Errorsプロパティ情報
    /// </summary>
    public static readonly BindableProperty ErrorsProperty = BindableProperty.Create(nameof(Errors), typeof(List<CheckResultExtension>), typeof(VoiceLeadingView), default(List<CheckResultExtension>), propertyChanged: InvalidateControl);

    /// Errorsプロパティ
    /// <summary>
    ///     エラーがあった場合の情報
    /// </summary>
    public List<CheckResultExtension> Errors
    {
        // The default is null, and `as` yields null for an unset or mismatched value, so callers
        // must handle a null list.
        get => GetValue(ErrorsProperty) as List<CheckResultExtension>;
        set => this.SetValue(ErrorsProperty, value);
    }

    /// <summary>
    ///     HighlightColorプロパティ情報
    /// </summary>
    public static readonly BindableProperty HighlightColorProperty = BindableProperty.Create(nameof(HighlightColor), typeof(Color), typeof(VoiceLeadingView), default(Color), propertyChanged: InvalidateControl);

    /// HighlightColorプロパティ
    /// <summary>
    ///     移動中など、注目を促す色。
    /// </summary>
    public Color HighlightColor
    {
        get => (Color)GetValue(HighlightColorProperty);
        set => this.SetValue(HighlightColorProperty, value);
    }

    /// <summary>
    ///     Chordsプロパティ情報
    /// </summary>
    public static readonly BindableProperty ChordsProperty = BindableProperty.Create(nameof(Chords), typeof(List<VoiceLeadingChord>), typeof(VoiceLeadingView), default(List<VoiceLeadingChord>), propertyChanged: OnChordsChanged);

    /// <summary>
    /// Replacing the list scrolls the current selection into view before the redraw, so the
    /// selected chord stays visible when the content changes. Editing items inside the same list
    /// instance does not raise this callback.
    /// </summary>
    private static void OnChordsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (VoiceLeadingView)bindable;
        control._drawable.ScrollSelectionIntoView();
        control.GraphicsView.Invalidate();
    }

    /// Chordsプロパティ
    /// <summary>
    ///     五線譜を描画する和音リスト
    /// </summary>
    public List<VoiceLeadingChord> Chords
    {
        // It can return null when no list has been bound.
        get => GetValue(ChordsProperty) as List<VoiceLeadingChord>;
        set => this.SetValue(ChordsProperty, value);
    }

    /// <summary>
    ///     Keyプロパティ情報
    /// </summary>
    public static readonly BindableProperty KeyProperty = BindableProperty.Create(nameof(Key), typeof(Key), typeof(VoiceLeadingView), null, propertyChanged: OnKeyChanged);

    /// <summary>
    /// The key is written to a static member of VoiceLeadingViewDrawable, so it is shared by every
    /// VoiceLeadingView, and the most recent setter wins for all of them.
    /// </summary>
    private static void OnKeyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (VoiceLeadingView)bindable;
        // A direct cast is used, so the bound value must be a Key instance.
        VoiceLeadingViewDrawable.Key = (Key)newValue;
        control.GraphicsView.Invalidate();
    }

    /// Keyプロパティ
    /// <summary>
    ///     五線譜典に適用する調性。
    /// </summary>
    public Key Key
    {
        get => (Key)GetValue(KeyProperty);
        set => this.SetValue(KeyProperty, value);
    }

    /// <summary>
    ///     NumberOfChordsPerPageプロパティ情報
    /// </summary>
    public static readonly BindableProperty NumberOfChordsPerPageProperty = BindableProperty.Create(nameof(NumberOfChordsPerPage), typeof(int), typeof(VoiceLeadingView), null, propertyChanged: OnNumberOfChordsPerPageChanged);

    /// <summary>
    /// The per-row chord count is copied into the drawable, which lays out rows from its own copy
    /// rather than reading this property.
    /// </summary>
    private static void OnNumberOfChordsPerPageChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (VoiceLeadingView)bindable;
        control._drawable.NumberOfChordsPerPage = (int)newValue;
        control.GraphicsView.Invalidate();
    }

    /// NumberOfChordsPerPageプロパティ
    /// <summary>
    ///     1 行あたりの和音数。
    /// </summary>
    public int NumberOfChordsPerPage
    {
        get => (int)GetValue(NumberOfChordsPerPageProperty);
        set => this.SetValue(NumberOfChordsPerPageProperty, value);
    }

    /// <summary>
    ///     PenColorプロパティ情報
    /// </summary>
    public static readonly BindableProperty PenColorProperty = BindableProperty.Create(nameof(PenColor), typeof(Color), typeof(VoiceLeadingView), default(Color), propertyChanged: InvalidateControl);

    /// PenColorプロパティ
    /// <summary>
    ///     線の色。
    /// </summary>
    public Color PenColor
    {
        get => (Color)GetValue(PenColorProperty);
        set => this.SetValue(PenColorProperty, value);
    }

    /// <summary>
    ///     SelectedIndexプロパティ情報
    /// </summary>
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(VoiceLeadingView), null, propertyChanged: OnSelectedIndexChanged);

    /// <summary>
    /// The index is stored before ScrollSelectionIntoView is called, because scrolling uses the
    /// drawable's current index. Reversing the two calls would scroll to the previous selection.
    /// </summary>
    private static void OnSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (VoiceLeadingView)bindable;
        // The value is copied as given, with no range check against Chords here.
        control._drawable.SelectedChordIndex = (int)newValue;
        control._drawable.ScrollSelectionIntoView();
        control.GraphicsView.Invalidate();
    }

    /// SelectedIndexプロパティ
    /// <summary>
    ///     Chordsプロパティ内의 선택된 Index 
    /// </summary>
    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => this.SetValue(SelectedIndexProperty, value);
    }

    /// <summary>
    ///     SelectedVoiceKindプロパティ情報
    /// </summary>
    public static readonly BindableProperty SelectedVoiceKindProperty = BindableProperty.Create(nameof(SelectedVoiceKind), typeof(VoiceKind), typeof(VoiceLeadingView), null, propertyChanged: InvalidateControl);

    /// SelectedVoiceKindプロパティ
    /// <summary>
    ///     選択されたシェイプの VoiceKind プロパティ
    /// </summary>
    public VoiceKind SelectedVoiceKind
    {
        get => (VoiceKind)GetValue(SelectedVoiceKindProperty);
        set => this.SetValue(SelectedVoiceKindProperty, value);
    }

    /// <summary>
    ///     SelectionColorプロパティ情報
    /// </summary>
    public static readonly BindableProperty SelectionColorProperty = BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(VoiceLeadingView), default(Color), propertyChanged: InvalidateControl);

    /// SelectionColorプロパティ
    /// <summary>
    ///     取得する選択の色
    /// </summary>
    public Color SelectionColor
    {
        get => (Color)GetValue(SelectionColorProperty);
        set => this.SetValue(SelectionColorProperty, value);
    }

    /// <summary>
    ///     SelectionModeプロパティ情報
    /// </summary>
    public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(VoiceLeadingView), null, propertyChanged: OnSelectionModeChanged);

    /// <summary>
    /// The mode is kept in two places: the drawable's copy set here, and this property, which
    /// OnTapped reads. Both are updated by this same assignment.
    /// </summary>
    private static void OnSelectionModeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (VoiceLeadingView)bindable;
        control._drawable.SelectionMode = (SelectionMode)newValue;
        control.GraphicsView.Invalidate();
    }

    /// SelectionModeプロパティ
    /// <summary>
    ///     取得する選択の形式
    /// </summary>
    public SelectionMode SelectionMode
    {
        get => (SelectionMode)GetValue(SelectionModeProperty);
        set => this.SetValue(SelectionModeProperty, value);
    }

    /// <summary>
    ///     SheetColorプロパティ情報
    /// </summary>
    public static readonly BindableProperty SheetColorProperty = BindableProperty.Create(nameof(SheetColor), typeof(Color), typeof(VoiceLeadingView), default(Color), propertyChanged: InvalidateControl);

    /// SheetColorプロパティ
    /// <summary>
    ///     五線譜用紙の色
    /// </summary>
    public Color SheetColor
    {
        get => (Color)GetValue(SheetColorProperty);
        set => this.SetValue(SheetColorProperty, value);
    }

    /// <summary>
    ///     ShowRomanNumeralプロパティ情報
    /// </summary>
    public static readonly BindableProperty ShowRomanNumeralProperty = BindableProperty.Create(nameof(ShowRomanNumeral), typeof(bool), typeof(VoiceLeadingView), null, propertyChanged: InvalidateControl);

    /// ShowRomanNumeralプロパティ
    /// <summary>
    ///     ローマ数字表記を表示するかどうか。
    /// </summary>
    public bool ShowRomanNumeral
    {
        get => (bool)GetValue(ShowRomanNumeralProperty);
        set => this.SetValue(ShowRomanNumeralProperty, value);
    }

    /// <summary>
    ///     コントロールを再描画する。
    /// </summary>
    private static void InvalidateControl(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (VoiceLeadingView)bindable;
        control.GraphicsView.Invalidate();
    }

    #endregion
}
