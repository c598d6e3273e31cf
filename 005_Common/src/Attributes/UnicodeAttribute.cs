using System;

namespace Common.Attributes;

/// <summary>
/// Only fields may carry it, which is where GetUnicode looks for it.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class UnicodeAttribute : Attribute
{
    public UnicodeAttribute(string unicode)
    {
        Unicode = unicode;
    }

    /// <summary>
    /// Unicode as in \U00001234.
    /// </summary>
    public string Unicode { get; }
}
