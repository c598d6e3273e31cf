/*
 * Builds the chord-properties popup in code as a bordered four-column star grid of headed groups:
 * chord type, options, doubling, inversion, secondary chord and borrowed scale, with a Close
 * button at the bottom. Every radio button and check box binds by property name to the popup's
 * binding context. Enum-valued choices use two-way bindings through a value-to-boolean converter,
 * with the enum member as the converter parameter.
 */
using CommunityToolkit.Maui.Views;
using FourPartHarmony.Converters;
using FphBase.Converters;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MusicLib.Dictionaries.Scales;
using MusicLib.Theory.Chords;
using MusicLib.Theory.VoiceLeading;

namespace FourPartHarmony.Controls;

public partial class ChordPropertiesPopup : Popup
{
    private Grid mainGrid;
    private Label lblChordType;
    private Label lblOptions;
    private Label lblOptionsVip;
    private Label lblDouble;
    private Label lblInversion;
    private Label lblSecondary;
    private Label lblBorrowed;
    private Label lblBorrowedVip;
    private MyRadioButton radioTriad;
    private MyRadioButton radio7;
    private MyRadioButton radioRoot;
    private MyRadioButton radioThird;
    private MyRadioButton radioFifth;
    private MyRadioButton radioNoInv;
    private MyRadioButton radioFirstInv;
    private MyRadioButton radioSecondInv;
    private MyRadioButton radioThirdInv;
    private MyRadioButton radioSecondaryNone;
    private MyRadioButton radioSecondaryDominant;
    private MyRadioButton radioSecondarySubdominant;
    private MyRadioButton radioSecondaryLeadingTone;
    private MyRadioButton radioBorrowNA;
    private MyRadioButton radioBorrowMajor;
    private MyRadioButton radioBorrowDorian;
    private MyRadioButton radioBorrowPhrygian;
    private MyRadioButton radioBorrowLydian;
    private MyRadioButton radioBorrowMixolydian;
    private MyRadioButton radioBorrowMinor;
    private MyRadioButton radioBorrowLocrian;
    private MyCheckBox checkSus2;
    private MyCheckBox checkSus4;
    private MyCheckBox checkNo5;
    private Button btnClose;

    /// <summary>
    /// Row weights alternate 1 for header rows 0–10 and 2 for control rows. The eight borrow radios
    /// fill rows 11 and 12, four per row, and the button takes row 13.
    /// </summary>
    private void InitializeComponent()
    {
        var valueToBooleanConverter = new ValueToBooleanConverter();
        var scaleModeToStringConverter = new ScaleModeToStringConverter();
        var invertBooleanConverter = new InvertBooleanConverter();

        SetValue(Popup.CanBeDismissedByTappingOutsideOfPopupProperty, true);
        SetDynamicResource(Popup.ColorProperty, "Surface");
        Resources.Add("valueToBooleanConverter", valueToBooleanConverter);
        Resources.Add("scaleModeToStringConverter", scaleModeToStringConverter);
        Resources.Add("invertBooleanConverter", invertBooleanConverter);

        var border = new Border
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            StrokeThickness = 2,
        };
        border.SetDynamicResource(VisualElement.BackgroundProperty, "Surface");
        border.SetDynamicResource(Border.StrokeProperty, "OnSurface");

        var grid = new Grid();
        mainGrid = grid;
        foreach (var height in new[] { 1d, 2d, 1d, 2d, 1d, 2d, 1d, 2d, 1d, 2d, 1d, 2d, 2d, 2d })
        {
            grid.RowDefinitions.Add(new RowDefinition(new GridLength(height, GridUnitType.Star)));
        }
        for (var i = 0; i < 4; i++)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        }

        Label CreateHeader(string text, int row)
        {
            var label = new Label
            {
                FontAutoScalingEnabled = false,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = text,
                VerticalOptions = LayoutOptions.End,
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            Grid.SetColumnSpan(label, 4);
            return label;
        }

        Label CreateVipLabel(int row)
        {
            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontAutoScalingEnabled = false,
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                Text = "VIP",
                VerticalOptions = LayoutOptions.End,
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 3);
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotVip"));
            label.SetDynamicResource(Label.TextColorProperty, "Primary");
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += Vip_Tapped;
            label.GestureRecognizers.Add(tapGestureRecognizer);
            return label;
        }

        MyRadioButton CreateRadio(int row, int column, string group)
        {
            var radio = new MyRadioButton();
            Grid.SetRow(radio, row);
            Grid.SetColumn(radio, column);
            radio.SetValue(Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new Thickness(0, 5));
            radio.SetValue(MyRadioButton.GroupProperty, group);
            return radio;
        }

        Binding IsSelected(string path, object parameter) =>
            new Binding(path, BindingMode.TwoWay, valueToBooleanConverter, parameter);

        MyCheckBox CreateCheckBox(int column, string checkedPath, string enabledPath, string text)
        {
            var checkBox = new MyCheckBox();
            Grid.SetRow(checkBox, 3);
            Grid.SetColumn(checkBox, column);
            checkBox.SetValue(Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new Thickness(0, 5));
            checkBox.SetBinding(MyCheckBox.IsCheckedProperty, new Binding(checkedPath, BindingMode.TwoWay));
            checkBox.SetBinding(VisualElement.IsEnabledProperty, new Binding(enabledPath));
            checkBox.SetValue(MyCheckBox.TextProperty, text);
            return checkBox;
        }

        // Chord type
        lblChordType = CreateHeader("Type", 0);
        grid.Children.Add(lblChordType);

        radioTriad = CreateRadio(1, 0, "chordType");
        radioTriad.SetBinding(MyRadioButton.IsCheckedProperty, new Binding("TriadSelected", BindingMode.TwoWay));
        radioTriad.SetValue(MyRadioButton.TextProperty, "Triad");
        grid.Children.Add(radioTriad);

        radio7 = CreateRadio(1, 1, "chordType");
        radio7.SetBinding(MyRadioButton.IsCheckedProperty, new Binding("SevenSelected", BindingMode.TwoWay));
        radio7.SetValue(MyRadioButton.TextProperty, "7");
        grid.Children.Add(radio7);

        // Options
        lblOptions = CreateHeader("Options", 2);
        lblOptions.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsVip"));
        grid.Children.Add(lblOptions);

        lblOptionsVip = CreateVipLabel(2);
        grid.Children.Add(lblOptionsVip);

        checkSus2 = CreateCheckBox(0, "Sus2Checked", "Sus2Enabled", "sus2");
        grid.Children.Add(checkSus2);

        checkSus4 = CreateCheckBox(1, "Sus4Checked", "Sus4Enabled", "sus4");
        grid.Children.Add(checkSus4);

        checkNo5 = CreateCheckBox(2, "No5Checked", "No5Enabled", "no5");
        grid.Children.Add(checkNo5);

        // Doubling
        lblDouble = CreateHeader("Doubling", 4);
        grid.Children.Add(lblDouble);

        radioRoot = CreateRadio(5, 0, "doubling");
        radioRoot.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("Doubling", Doubling.Root));
        radioRoot.SetBinding(VisualElement.IsEnabledProperty, new Binding("DoublingRootEnabled"));
        radioRoot.SetBinding(MyRadioButton.TextProperty, new Binding("DoublingRootText"));
        grid.Children.Add(radioRoot);

        radioThird = CreateRadio(5, 1, "doubling");
        radioThird.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("Doubling", Doubling.Third));
        radioThird.SetBinding(VisualElement.IsEnabledProperty, new Binding("DoublingThirdEnabled"));
        radioThird.SetBinding(MyRadioButton.TextProperty, new Binding("DoublingThirdText"));
        grid.Children.Add(radioThird);

        radioFifth = CreateRadio(5, 2, "doubling");
        radioFifth.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("Doubling", Doubling.Fifth));
        radioFifth.SetBinding(VisualElement.IsEnabledProperty, new Binding("DoublingFifthEnabled"));
        radioFifth.SetBinding(MyRadioButton.TextProperty, new Binding("DoublingFifthText"));
        grid.Children.Add(radioFifth);

        // Inversion
        lblInversion = CreateHeader("Inversion", 6);
        grid.Children.Add(lblInversion);

        radioNoInv = CreateRadio(7, 0, "inversion");
        radioNoInv.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("Inversion", Inversion.None));
        radioNoInv.SetValue(MyRadioButton.TextProperty, "None");
        grid.Children.Add(radioNoInv);

        radioFirstInv = CreateRadio(7, 1, "inversion");
        radioFirstInv.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("Inversion", Inversion.First));
        radioFirstInv.SetValue(MyRadioButton.TextProperty, "1\uE000");
        grid.Children.Add(radioFirstInv);

        radioSecondInv = CreateRadio(7, 2, "inversion");
        radioSecondInv.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("Inversion", Inversion.Second));
        radioSecondInv.SetBinding(VisualElement.IsEnabledProperty, new Binding("No5Checked", converter: invertBooleanConverter));
        radioSecondInv.SetValue(MyRadioButton.TextProperty, "2\uE001");
        grid.Children.Add(radioSecondInv);

        radioThirdInv = CreateRadio(7, 3, "inversion");
        radioThirdInv.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("Inversion", Inversion.Third));
        radioThirdInv.SetBinding(VisualElement.IsEnabledProperty, new Binding("SevenSelected"));
        radioThirdInv.SetValue(MyRadioButton.TextProperty, "3\uE002");
        grid.Children.Add(radioThirdInv);

        // Secondary
        lblSecondary = CreateHeader("Secondary", 8);
        grid.Children.Add(lblSecondary);

        radioSecondaryNone = CreateRadio(9, 0, "secondary");
        radioSecondaryNone.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("SecondaryChordType", SecondaryChordType.None));
        radioSecondaryNone.SetValue(MyRadioButton.TextProperty, "None");
        grid.Children.Add(radioSecondaryNone);

        radioSecondaryDominant = CreateRadio(9, 1, "secondary");
        radioSecondaryDominant.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("SecondaryChordType", SecondaryChordType.Dominant));
        radioSecondaryDominant.SetValue(MyRadioButton.TextProperty, "V/");
        grid.Children.Add(radioSecondaryDominant);

        radioSecondarySubdominant = CreateRadio(9, 2, "secondary");
        radioSecondarySubdominant.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("SecondaryChordType", SecondaryChordType.Subdominant));
        radioSecondarySubdominant.SetValue(MyRadioButton.TextProperty, "IV/");
        grid.Children.Add(radioSecondarySubdominant);

        radioSecondaryLeadingTone = CreateRadio(9, 3, "secondary");
        radioSecondaryLeadingTone.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("SecondaryChordType", SecondaryChordType.LeadingTone));
        radioSecondaryLeadingTone.SetBinding(VisualElement.IsEnabledProperty, new Binding("SecondaryLeadingToneEnabled"));
        radioSecondaryLeadingTone.SetValue(MyRadioButton.TextProperty, "vii°/");
        grid.Children.Add(radioSecondaryLeadingTone);

        // Borrowed scale
        lblBorrowed = CreateHeader("Borrow from", 10);
        grid.Children.Add(lblBorrowed);

        lblBorrowedVip = CreateVipLabel(10);
        grid.Children.Add(lblBorrowedVip);

        radioBorrowNA = CreateRadio(11, 0, "borrow");
        radioBorrowNA.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("BorrowedScale", ScaleMode.None));
        radioBorrowNA.SetValue(MyRadioButton.TextProperty, "N/A");
        grid.Children.Add(radioBorrowNA);

        radioBorrowMajor = CreateRadio(11, 1, "borrow");
        radioBorrowMajor.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("BorrowedScale", ScaleMode.Major));
        radioBorrowMajor.SetBinding(VisualElement.IsEnabledProperty, new Binding("BorrowedMajorEnabled"));
        radioBorrowMajor.SetValue(MyRadioButton.TextProperty, "Major");
        grid.Children.Add(radioBorrowMajor);

        radioBorrowDorian = CreateRadio(11, 2, "borrow");
        radioBorrowDorian.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("BorrowedScale", ScaleMode.Dorian));
        radioBorrowDorian.SetBinding(VisualElement.IsEnabledProperty, new Binding("BorrowedEnabled"));
        radioBorrowDorian.SetValue(MyRadioButton.TextProperty, "Dorian");
        grid.Children.Add(radioBorrowDorian);

        radioBorrowPhrygian = CreateRadio(11, 3, "borrow");
        radioBorrowPhrygian.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("BorrowedScale", ScaleMode.Phrygian));
        radioBorrowPhrygian.SetBinding(VisualElement.IsEnabledProperty, new Binding("BorrowedEnabled"));
        radioBorrowPhrygian.SetValue(MyRadioButton.TextProperty, "Phrygian");
        grid.Children.Add(radioBorrowPhrygian);

        radioBorrowLydian = CreateRadio(12, 0, "borrow");
        radioBorrowLydian.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("BorrowedScale", ScaleMode.Lydian));
        radioBorrowLydian.SetBinding(VisualElement.IsEnabledProperty, new Binding("BorrowedEnabled"));
        radioBorrowLydian.SetValue(MyRadioButton.TextProperty, "Lydian");
        grid.Children.Add(radioBorrowLydian);

        radioBorrowMixolydian = CreateRadio(12, 1, "borrow");
        radioBorrowMixolydian.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("BorrowedScale", ScaleMode.Mixolydian));
        radioBorrowMixolydian.SetBinding(VisualElement.IsEnabledProperty, new Binding("BorrowedEnabled"));
        radioBorrowMixolydian.SetValue(MyRadioButton.TextProperty, "Mixolydian");
        grid.Children.Add(radioBorrowMixolydian);

        radioBorrowMinor = CreateRadio(12, 2, "borrow");
        radioBorrowMinor.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("BorrowedScale", ScaleMode.Minor));
        radioBorrowMinor.SetBinding(VisualElement.IsEnabledProperty, new Binding("BorrowedMinorEnabled"));
        radioBorrowMinor.SetValue(MyRadioButton.TextProperty, "Minor");
        grid.Children.Add(radioBorrowMinor);

        radioBorrowLocrian = CreateRadio(12, 3, "borrow");
        radioBorrowLocrian.SetBinding(MyRadioButton.IsCheckedProperty, IsSelected("BorrowedScale", ScaleMode.Locrian));
        radioBorrowLocrian.SetBinding(VisualElement.IsEnabledProperty, new Binding("BorrowedEnabled"));
        radioBorrowLocrian.SetValue(MyRadioButton.TextProperty, "Locrian");
        grid.Children.Add(radioBorrowLocrian);

        // Close
        var button = new Button
        {
            FontAutoScalingEnabled = false,
            HorizontalOptions = LayoutOptions.Center,
            Text = "Close",
        };
        Grid.SetRow(button, 13);
        Grid.SetColumn(button, 1);
        Grid.SetColumnSpan(button, 2);
        button.Clicked += btnClose_Clicked;
        btnClose = button;
        grid.Children.Add(button);

        border.Content = grid;
        SetValue(Popup.ContentProperty, border);
    }
}
