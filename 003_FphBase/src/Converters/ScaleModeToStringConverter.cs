/*
 * Maps a ScaleMode enum value to its description string for display and parses a description back
 * into ScaleMode on the way back; a null value passes through as null in both directions.
 */
using Common.Extensions;
using MusicLib.Dictionaries.Scales;

namespace FphBase.Converters
{
    public class ScaleModeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            return ((ScaleMode)value).GetDescription();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            return ((string)value).GetEnumByDescription<ScaleMode>();
        }
    }
}
