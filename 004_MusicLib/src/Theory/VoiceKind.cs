/*
 * Four-part voices ordered from lowest to highest, with Undefined as the default value.
 */
namespace MusicLib.Theory;

public enum VoiceKind
{
    Undefined,
    Bass,
    Tenor,
    Alto,
    Soprano
}
