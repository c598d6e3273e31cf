/*
 * Natural note names valued as semitones above C within an octave, so E is 4 and B is 11.
 */
namespace MusicLib.Theory;

public enum Pitch
{
    C = 0,
    D = 2,
    E = 4,
    F = 5,
    G = 7,
    A = 9,
    B = 11
}
