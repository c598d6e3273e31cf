/*
 * Chord inversions in order, where None has value 0 and is the default.
 */
namespace MusicLib.Theory.Chords;

public enum Inversion
{
    None,
    First,
    Second,
    Third
}
