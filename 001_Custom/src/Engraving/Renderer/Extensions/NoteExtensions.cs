using MusicLib.Theory;

namespace Custom.Engraving.Renderer.Extensions;

public static class NoteExtensions
{
    /// <summary>
    /// Diatonic staff position: seven steps per octave, C = 0 … B = 6; the accidental does not move
    /// the note on the staff (C#4 and C4 share an index).
    /// </summary>
    public static int GetIndex( this Note note ) =>
        note.Octave * 7 + note.Pitch switch
        {
            Pitch.C => 0,
            Pitch.D => 1,
            Pitch.E => 2,
            Pitch.F => 3,
            Pitch.G => 4,
            Pitch.A => 5,
            _ => 6,
        };
}
