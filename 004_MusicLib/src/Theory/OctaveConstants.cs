/*
 * Shared octave numbers: the lowest is 0, the highest is 8 and the default is 4.
 */
namespace MusicLib.Theory;

public static class OctaveConstants
{
    public const int Default = 4;
    public const int Max = 8;
    public const int Min = 0;
}
