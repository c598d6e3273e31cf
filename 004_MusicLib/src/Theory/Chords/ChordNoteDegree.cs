/*
 * Chord tones from root to thirteenth are numbered 0 to 6; OriginalThird and OriginalFifth are 21
 * and 22.
 */
namespace MusicLib.Theory.Chords;

public enum ChordNoteDegree
{
    Root,
    Third,
    Fifth,
    Seventh,
    Ninth,
    Eleventh,
    Thirteenth,

    OriginalThird = 21,
    OriginalFifth
}
