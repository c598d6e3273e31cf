/*
 * Negates a bound boolean in both directions, so ConvertBack undoes Convert; the value must be a
 * boxed bool or the cast throws.
 */
using System;

namespace FphBase.Converters
{
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !((bool)value);
        }
    }
}
