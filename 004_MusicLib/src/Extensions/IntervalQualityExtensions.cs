/*
 * Maps IntervalQuality values to and from their description strings through the shared
 * enum-description helpers.
 */
using Common.Extensions;
using MusicLib.Theory;

namespace MusicLib.Extensions;

public static class IntervalQualityExtensions
{
    public static string GetDescription(this IntervalQuality quality)
        => EnumExtensions.GetDescription(quality);

    public static IntervalQuality ToIntervalQuality(this string quality)
        => quality.GetEnumByDescription<IntervalQuality>();
}
