/*
 * Maps an error type to its short description from the dynamic resources for display, and maps
 * description text back to the error type.
 */
using System.Globalization;
using FphBase.Utilities;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FourPartHarmony.Converters;

public class ErrorTypeToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType,
                          object parameter, CultureInfo culture)
    {
        // A missing info entry gives an empty string instead of null.
        return DynamicResources.GetErrorInfo((ErrorType)value)?.ShortDescription ?? string.Empty;
    }

    public object ConvertBack(object value, Type targetType,
                              object parameter, CultureInfo culture)
    {
        foreach (var enumValue in Enum.GetValues<ErrorType>())
        {
            var enumDescription = DynamicResources.GetErrorInfo(enumValue)?.ShortDescription;
            if (enumDescription == value.ToString())
            {
                return enumValue;
            }
        }

        // The first match in enum order wins, and text that matches no description falls back to
        // ErrorType.None.
        return ErrorType.None;
    }
}
