/*
 * Builds the row template for a settings list: each row is a two-column grid with the bound item's
 * Name on the left and a "From"/"To" pair of pickers on the right. Each picker lists its own range
 * property and writes the chosen value back to the item through a two-way binding.
 */
using FphBase.Options;
using Microsoft.Maui.Graphics.Text;
using MusicLib.Theory;
using System.Diagnostics;

namespace FourPartHarmony.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SettingsPage : ContentPage
{
    /// <summary>
    /// The factory lambda runs once per displayed item, so every row gets its own controls, and the
    /// bindings resolve against that row's item.
    /// </summary>
    DataTemplate LoadDataTemplate ()
    {
        return new DataTemplate( () =>
        {
            // The 3:6 star widths give the name one third of the row, so a 300-unit-wide row
            // splits into 100 for the name and 200 for the pickers.
            var viewGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) }
                },
            };

            var nameLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetColumn( nameLabel, 0 );
            nameLabel.SetBinding( Label.TextProperty, new Binding( "Name" ) );
            viewGrid.Children.Add( nameLabel );

            // End alignment keeps the label and picker group against the right edge of the second
            // column.
            var sp = new HorizontalStackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Spacing = 15,
            };
            Grid.SetColumn( sp, 1 );
            var fromLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                Text = "From",
                VerticalOptions = LayoutOptions.Center,
            };
            sp.Children.Add( fromLabel );

            var fromPicker = new Picker
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40,
            };
            fromPicker.SetBinding( Picker.ItemsSourceProperty, new Binding("FromRange") );
            // TwoWay sends the user's pick back into From, so the selection updates the item and
            // not only the screen.
            fromPicker.SetBinding( Picker.SelectedItemProperty, new Binding("From", BindingMode.TwoWay) );

            sp.Children.Add( fromPicker );
            
            var toLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                Text = "To",
                VerticalOptions = LayoutOptions.Center,
            };
            sp.Children.Add( toLabel );

            var toPicker = new Picker
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40,
            };
            toPicker.SetBinding( Picker.ItemsSourceProperty, new Binding("ToRange") );
            // This mirrors the From picker, with its list from ToRange and the choice written back
            // to To.
            toPicker.SetBinding( Picker.SelectedItemProperty, new Binding("To", BindingMode.TwoWay) );

            sp.Children.Add( toPicker );
            
            viewGrid.Children.Add( sp );
            
            return viewGrid;
        } );
    }
}
