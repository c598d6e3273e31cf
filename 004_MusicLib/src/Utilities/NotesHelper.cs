using MusicLib.Theory;

namespace MusicLib.Utilities;

public static class NotesHelper
{
    /// <summary>
    /// Every semitone from one note to the other, both included, black keys spelled with sharps.
    /// </summary>
    public static List<Note> GetList(Note from, Note to) =>
        Enumerable.Range(from.ChromaIndex, to.ChromaIndex - from.ChromaIndex + 1)
            .Select(x => Note.FromChroma(x, Accidental.Sharp))
            .ToList();
}
