using System.Globalization;
using Common.Extensions;
using FphBase.Options;

namespace FourPartHarmony.Converters;

public class RangeOptionsToBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter,
                          CultureInfo culture)
    {
        // Produces the option's description text, not a boolean.
        return ((RangeOptions)value).GetDescription();
    }

    public object ConvertBack(object value, Type targetType, object parameter,
                              CultureInfo culture)
    {
        // Reverse lookup by description text. The first match wins, and unmatched text falls back
        // to Human, the default range.
        foreach (var enumValue in Enum.GetValues<RangeOptions>())
        {
            var enumDescription =  enumValue.GetDescription();
            if (enumDescription == value.ToString())
            {
                return enumValue;
            }
        }

        return RangeOptions.Human;
    }
}
