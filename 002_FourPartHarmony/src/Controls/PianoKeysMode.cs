/*
 * Three key modes with fixed values 0 to 2 and no behavior attached.
 */
namespace FourPartHarmony.Controls;

public enum PianoKeysMode
{
    Touch = 0,
    Single = 1,
    Multi = 2,
}
