/*
 * Two playback choices; Piano is zero, the enum's default value.
 */
namespace FphBase.Options
{
    public enum PlaybackInstrument
    {
        Piano, Instruments
    }
}
