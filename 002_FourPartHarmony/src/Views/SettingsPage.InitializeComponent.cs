/*
 * Builds the settings page in code as a scrolling stack of sections (voice ranges, playback, chord
 * selection, rules, general) above an ad banner, with controls bound by path to the view model set
 * as BindingContext.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;
using Debug = System.Diagnostics.Debug;
using Color = Microsoft.Maui.Graphics.Color;
using CommunityToolkit.Maui.Alerts;
using FourPartHarmony.Controls;
using FourPartHarmony.Converters;
using FourPartHarmony.ViewModel;
using Common;
using FphBase.Options;
using FphBase;
using Plugin.MauiMTAdmob.Controls;
using Plugin.MauiMTAdmob.Extra;

namespace FourPartHarmony.Views;

public partial class SettingsPage : ContentPage
{
    /// <summary>
    /// Row 0 holds the scrolling settings and the auto-height row 1 holds the banner.
    /// </summary>
    private Grid topGrid;
    private MyRadioButton radioHuman;
    private MyRadioButton radioStrings;
    private MyRadioButton radioStringsWithBass;
    private MyRadioButton radioPLayPiano;
    private MyRadioButton radioPlayInstruments;
    private MyRadioButton radioShow;
    private MyRadioButton radioHide;
    private MyRadioButton radioColorify;
    private MTAdView settingsBanner;

	public SettingsPage(SettingsPageViewModel viewModel)
	{
		InitializeComponent();
        BindingContext = viewModel;
    }

    /// <summary>
    /// The three range radios share one converter, each passing its own RangeOptions value as the
    /// parameter.
    /// </summary>
    private void InitializeComponent()
    {
        var valueToBooleanConverter = new ValueToBooleanConverter();

        Title = "Settings";
        SetDynamicResource(BackgroundColorProperty, "Surface");
        Resources.Add("valueToBooleanConverter", valueToBooleanConverter);

        Label Header(string text)
        {
            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                Text = text
            };
            label.SetDynamicResource(Label.TextColorProperty, "Primary");
            return label;
        }

        Label VipLabel()
        {
            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                Text = "VIP"
            };
            label.SetBinding(IsVisibleProperty, new Binding("IsNotVip"));
            label.SetDynamicResource(Label.TextColorProperty, "Primary");
            var tap = new TapGestureRecognizer();
            tap.Tapped += Vip_Tapped;
            label.GestureRecognizers.Add(tap);
            return label;
        }

        Line Divider() => new Line { Stroke = Brush.LightGray, X1 = 0, X2 = 800 };

        MyRadioButton Radio(string group, string text) => new MyRadioButton
        {
            Padding = new Thickness(0, 5),
            FramePadding = new Thickness(10, 7),
            Group = group,
            Text = text
        };

        Grid TitleGrid(string title)
        {
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star)),
                RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star))
            };
            grid.Add(Header(title), 0, 0);
            grid.Add(VipLabel(), 1, 0);
            return grid;
        }

        var stack = new VerticalStackLayout { Padding = new Thickness(10), Spacing = 10 };

        // Voice ranges
        var rangesHeader = Header("Voice ranges");
        rangesHeader.VerticalOptions = LayoutOptions.Center;
        stack.Children.Add(rangesHeader);

        var rangesStack = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.End };
        radioHuman = Radio("ranges", "Human voices");
        radioHuman.SetBinding(MyRadioButton.IsCheckedProperty,
            new Binding("RangeOption", BindingMode.TwoWay, valueToBooleanConverter, RangeOptions.Human));
        rangesStack.Children.Add(radioHuman);
        radioStrings = Radio("ranges", "Strings");
        radioStrings.SetBinding(MyRadioButton.IsCheckedProperty,
            new Binding("RangeOption", BindingMode.TwoWay, valueToBooleanConverter, RangeOptions.Strings));
        rangesStack.Children.Add(radioStrings);
        radioStringsWithBass = Radio("ranges", "Strings with bass");
        radioStringsWithBass.SetBinding(MyRadioButton.IsCheckedProperty,
            new Binding("RangeOption", BindingMode.TwoWay, valueToBooleanConverter, RangeOptions.StringsWithBass));
        rangesStack.Children.Add(radioStringsWithBass);
        stack.Children.Add(rangesStack);

        var voicesView = new CollectionView
        {
            ItemsLayout = LinearItemsLayout.Vertical,
            SelectionMode = SelectionMode.None,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemTemplate = LoadDataTemplate()
        };
        voicesView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Voices"));
        stack.Children.Add(voicesView);

        var defaultsStack = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.End };
        var defaultsButton = new Button { Text = "Set default values" };
        defaultsButton.SetBinding(Button.CommandProperty, new Binding("SetDefaultsCommand"));
        defaultsStack.Children.Add(defaultsButton);
        stack.Children.Add(defaultsStack);

        stack.Children.Add(Divider());

        // Playback
        stack.Children.Add(TitleGrid("Playback"));

        var playbackGrid = new Grid { Padding = new Thickness(0, 0) };
        playbackGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        playbackGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        playbackGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        playbackGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        playbackGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        playbackGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        playbackGrid.Add(new Label { Text = "Instrument", VerticalOptions = LayoutOptions.Center }, 0, 0);

        var instrumentStack = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.End };
        radioPLayPiano = Radio("playback", "Piano");
        radioPLayPiano.SetBinding(MyRadioButton.IsCheckedProperty, new Binding("PlayPiano", BindingMode.TwoWay));
        instrumentStack.Children.Add(radioPLayPiano);
        radioPlayInstruments = Radio("playback", "Voices & Strings");
        radioPlayInstruments.Clicked += radioPlayinstruments_Clicked;
        radioPlayInstruments.SetBinding(MyRadioButton.IsCheckedProperty, new Binding("PlayInstruments", BindingMode.TwoWay));
        radioPlayInstruments.SetBinding(IsEnabledProperty, new Binding("IsVip"));
        instrumentStack.Children.Add(radioPlayInstruments);
        playbackGrid.Add(instrumentStack, 1, 0);
        Grid.SetColumnSpan(instrumentStack, 3);

        playbackGrid.Add(new Label { Text = "Tempo", VerticalOptions = LayoutOptions.Center }, 0, 1);

        var tempoSlider = new Slider { Maximum = 120, Minimum = 60 };
        tempoSlider.SetBinding(Slider.ValueProperty, new Binding("SelectedTempo", BindingMode.TwoWay));
        playbackGrid.Add(tempoSlider, 1, 1);

        var tempoLabel = new Label { Padding = new Thickness(5, 0, 0, 0), VerticalOptions = LayoutOptions.Center };
        tempoLabel.SetBinding(Label.TextProperty, new Binding("SelectedTempo"));
        playbackGrid.Add(tempoLabel, 2, 1);

        playbackGrid.Add(new Label { Padding = new Thickness(5, 0, 0, 0), Text = "BPM", VerticalOptions = LayoutOptions.Center }, 3, 1);
        stack.Children.Add(playbackGrid);

        stack.Children.Add(Divider());

        // Chord selection
        stack.Children.Add(TitleGrid("Chord selection"));

        var chordsGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star)),
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star))
        };
        chordsGrid.Add(new Label { Text = "Chords not matching \nsingle chord rules" }, 0, 0);

        var chordsStack = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.End };
        radioShow = Radio("chordSelection", "Show");
        radioShow.SetBinding(MyRadioButton.IsCheckedProperty, new Binding("ChordsShow", BindingMode.TwoWay));
        chordsStack.Children.Add(radioShow);
        radioHide = Radio("chordSelection", "Hide");
        radioHide.SetBinding(MyRadioButton.IsCheckedProperty, new Binding("ChordsHide", BindingMode.TwoWay));
        radioHide.SetBinding(IsEnabledProperty, new Binding("IsVip"));
        chordsStack.Children.Add(radioHide);
        radioColorify = Radio("chordSelection", "Colorify");
        radioColorify.SetBinding(MyRadioButton.IsCheckedProperty, new Binding("ChordsColorify", BindingMode.TwoWay));
        radioColorify.SetBinding(IsEnabledProperty, new Binding("IsVip"));
        chordsStack.Children.Add(radioColorify);
        chordsGrid.Add(chordsStack, 1, 0);
        stack.Children.Add(chordsGrid);

        stack.Children.Add(Divider());

        // Harmony rules
        stack.Children.Add(Header("Harmony Rules"));
        var selectRulesButton = new Button
        {
            HorizontalOptions = LayoutOptions.End,
            Text = "Select rules to use",
            WidthRequest = 260
        };
        selectRulesButton.Clicked += SelectRules_Clicked;
        stack.Children.Add(selectRulesButton);

        stack.Children.Add(Divider());

        // General
        stack.Children.Add(Header("General"));

        var generalGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)), new ColumnDefinition(GridLength.Star)),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star))
        };
        generalGrid.Add(new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
            Text = "Stay awake",
            VerticalOptions = LayoutOptions.Center
        }, 0, 0);
        generalGrid.Add(new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
            Text = "Screen will never sleep while application is open",
            VerticalOptions = LayoutOptions.Center
        }, 0, 1);

        var stayAwakeCheckBox = new CheckBox();
        stayAwakeCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("StayAwake", BindingMode.TwoWay));
        generalGrid.Add(stayAwakeCheckBox, 1, 0);

        generalGrid.Add(new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
            Text = "Theme",
            VerticalOptions = LayoutOptions.Center
        }, 0, 2);

        var themePicker = new Picker
        {
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Center
        };
        themePicker.SetBinding(Picker.ItemsSourceProperty, new Binding("Themes"));
        themePicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedTheme", BindingMode.TwoWay));
        generalGrid.Add(themePicker, 1, 2);
        stack.Children.Add(generalGrid);

        topGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        topGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        topGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        topGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        topGrid.Add(new ScrollView { Content = stack }, 0, 0);

        settingsBanner = new MTAdView
        {
            AdSize = BannerSize.Anchored,
            AdsId = "YOUR_ADMOB_BANNER_UNIT_ID",
            IsVisible = true
        };
        topGrid.Add(settingsBanner, 0, 1);

        Content = topGrid;
    }
}
