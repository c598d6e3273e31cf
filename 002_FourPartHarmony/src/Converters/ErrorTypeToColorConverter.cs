/*
 * Converts a voice-leading error type to its display colour using the shared error-colour table in
 * the voice-leading options, and converts a colour back to an error type.
 */
using System.Globalization;
using FphBase.Options;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FourPartHarmony.Converters;

public class ErrorTypeToColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType,
                          object parameter, CultureInfo culture)
    {
        var error = (ErrorType)value;
        if (VoiceLeadingOptions.ErrorsColors.TryGetValue(error, out var color))
            return color;
        
        // Error types with no configured colour are shown in black.
        return Colors.Black;
    }

    public object ConvertBack(object value, Type targetType,
                              object parameter, CultureInfo culture)
    {
        var color = (Color)value;
        // If no colour matches, FirstOrDefault returns a default pair, so the result is the enum's
        // default value.
        var kvp = VoiceLeadingOptions.ErrorsColors.FirstOrDefault(x => x.Value == color);
        return kvp.Key;
    }
}
