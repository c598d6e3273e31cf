/*
 * Says which chord tone is doubled: the root, the third or the fifth.
 */
namespace MusicLib.Theory.VoiceLeading;

public enum Doubling
{
    Root,
    Third,
    Fifth
}
