/*
 * Turns equality between a bound value and the converter parameter into a boolean, and turns true
 * back into the parameter.
 */
using System.Globalization;

namespace FourPartHarmony.Converters;

public class ValueToBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter,
                          CultureInfo culture)
    {
        return value?.Equals(parameter);
    }

    public object ConvertBack(object value, Type targetType, object parameter,
                              CultureInfo culture)
    {
        // False writes null back to the source.
        return (bool)value ? parameter : null;
    }
}
