namespace FourPartHarmony.Views;
using FphBase.DataClasses;
using FourPartHarmony.ViewModel;
using FphBase.Interfaces;

/// <summary>
/// A content page that shows the lists of chord progressions between two chords in a progression, sorted by various criteria.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VoiceLeadingPage : ContentPage
{
    private readonly ISettings _settings;

    public VoiceLeadingPage(VoiceLeadingPageViewModel vm, ISettings settings)
    {
        _settings = settings;
        // Set before InitializeComponent so the elements it builds inherit the view model as they
        // are created.
        BindingContext = vm;
        InitializeComponent();
        // The item templates are built in code, so the lists get them here.
        scaleChordsCollection.ItemTemplate = new DataTemplate(new ScaleChordTemplate(this).LoadDataTemplate);
        voicingsCollection.ItemTemplate = CreateVoiceLeadingChordsTemplate();
        errorsCollection.ItemTemplate = CreateErrorTemplate();
        SetLayout();
    }

    void CheckSelected(object sender, CheckedChangedEventArgs e)
    {
        // A RadioButton raises CheckedChanged when it is unchecked as well as when it is checked,
        // so only the checked one updates the selection. Values that are not a
        // CheckResultExtension are ignored.
        if (e.Value == true && sender is RadioButton { Value: CheckResultExtension result })
        {
            (BindingContext as VoiceLeadingPageViewModel)!.SelectedError = result;
        }
    }

    /// <summary>
    /// Creates the template that shows one rule violation of a check result:
    /// a coloured box, the name of the error and a help button.
    /// </summary>
    DataTemplate CreateErrorTemplate() => new(() =>
    {
        var border = new Border();
        border.SetBinding(Border.PaddingProperty, new Binding(nameof(CheckResultExtension.BorderPadding)));
        border.SetDynamicResource(Border.StrokeProperty, "Outline");

        var stack = new HorizontalStackLayout { Spacing = 3 };

        var box = new BoxView();
        box.SetBinding(VisualElement.HeightRequestProperty, new Binding(nameof(CheckResultExtension.BoxSize)));
        box.SetBinding(VisualElement.WidthRequestProperty, new Binding(nameof(CheckResultExtension.BoxSize)));
        // The converter is looked up again for every item the template creates. A key missing from
        // both the page and the application resources makes the lookup throw.
        box.SetBinding(BoxView.ColorProperty, new Binding(nameof(CheckResultExtension.ErrorType))
        {
            Converter = (IValueConverter)FindResource("errorTypeToColorConverter"),
        });
        stack.Children.Add(box);

        // Auto-scaling is off so the text size follows the bound FontSize alone.
        var label = new Label { FontAutoScalingEnabled = false };
        label.SetBinding(Label.FontSizeProperty, new Binding(nameof(CheckResultExtension.FontSize)));
        label.SetBinding(Label.TextProperty, new Binding(nameof(CheckResultExtension.ErrorType))
        {
            Converter = (IValueConverter)FindResource("errorTypeToStringConverter"),
        });
        label.VerticalOptions = LayoutOptions.Center;
        stack.Children.Add(label);

        var helpButton = new ImageButton { BackgroundColor = Colors.Transparent };
        helpButton.Clicked += HelpButton_Clicked;
        // The item's error type travels with the button as CommandParameter.
        helpButton.SetBinding(ImageButton.CommandParameterProperty, new Binding(nameof(CheckResultExtension.ErrorType)));
        helpButton.SetBinding(VisualElement.HeightRequestProperty, new Binding(nameof(CheckResultExtension.ImageHeight)));
        helpButton.SetBinding(VisualElement.WidthRequestProperty, new Binding(nameof(CheckResultExtension.ImageWidth)));
        var helpIcon = new FontImageSource
        {
            FontFamily = "Symbols",
            Glyph = "help",
        };
        // A dynamic resource, so the icon colour follows theme changes at run time.
        helpIcon.SetDynamicResource(FontImageSource.ColorProperty, "OnBackground");
        helpButton.Source = helpIcon;
        stack.Children.Add(helpButton);

        border.Content = stack;
        return border;
    });

    /// <summary>
    /// Looks a resource up in the page's resources, then in the application's.
    /// </summary>
    object FindResource(string key) =>
        Resources.TryGetValue(key, out var value) ? value : Application.Current!.Resources[key];
}
