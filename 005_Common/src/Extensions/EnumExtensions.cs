using System;
using System.ComponentModel;
using System.Reflection;
using Common.Attributes;

namespace Common.Extensions;

public static class EnumExtensions
{
    /// <summary>
    /// Returns the Description attribute value of an enum, eg. DescriptionAttribute of the value in an enum.
    /// </summary>
    /// <exception cref="ArgumentException">Thrown when the value has no matching field.</exception>
    public static string GetDescription(this Enum value)
    {
        // Throws when the value has no named field, as with an undefined numeric value or a
        // combination of flags, since ToString then yields a number or a comma list.
        var attributes =
        (value.GetType().GetField(value.ToString()) ?? throw new ArgumentException("GetDescription(value)"))
            .GetCustomAttributes(typeof(DescriptionAttribute), false)
        as DescriptionAttribute[];

        // Falls back to the member name when no Description attribute is present, so the result is
        // never empty.
        return attributes?.Length > 0 ? attributes[0].Description : value.ToString();
    }

    /// <summary>
    /// Returns enum by Description attribute. It's a reverse function for GetDescription().
    /// </summary>
    public static T GetEnumByDescription<T>(this string description) where T : Enum
    {
        // A linear scan over all members on every call; the first member whose description matches
        // wins, so duplicate descriptions resolve to the earlier value.
        foreach (var value in Enum.GetValues(typeof(T)))
        {
            // Ordinal comparison, so case and culture matter, and undecorated members match on
            // their plain name.
            if (string.Equals(((Enum)value).GetDescription(), description, StringComparison.Ordinal))
            {
                return (T)value;
            }
        }
        throw new ArgumentException("Description \"" + description + "\" not found.");
    }

    /// <summary>
    /// Returns an empty string when the member has no Unicode attribute or the value has no name.
    /// </summary>
    public static string GetUnicode(this Enum value)
    {
        Type type = value.GetType();
        string? name = Enum.GetName(type, value);
        FieldInfo? field = name == null ? null : type.GetField(name);
        Attribute? attribute = field?.GetCustomAttribute(typeof(UnicodeAttribute));
        return ((UnicodeAttribute?)attribute)?.Unicode ?? string.Empty;
    }
}
