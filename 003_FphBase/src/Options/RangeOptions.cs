/*
 * Values start at one, so default(RangeOptions), zero, matches no member.
 */
namespace FphBase.Options
{
    public enum RangeOptions
    {
        Human = 1, Strings = 2, StringsWithBass = 3
    }
}
