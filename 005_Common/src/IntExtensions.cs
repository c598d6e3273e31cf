namespace Common;

public static class IntExtensions
{
    /// <summary>
    /// The value limited to the range [min, max], as Math.Clamp.
    /// </summary>
    public static int Clamp(this int value, int min, int max) => Math.Clamp(value, min, max);
}
