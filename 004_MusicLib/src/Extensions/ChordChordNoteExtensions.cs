/*
 * Lets a ChordNote reuse the Note range check and octave shifts, and rebuilds each shifted result
 * as a ChordNote that keeps the original Degree.
 */
using MusicLib.Theory;
using MusicLib.Theory.Chords;

namespace MusicLib.Extensions;

    public static class ChordChordNoteExtensions
    {
        
        public static bool IsInRange(this ChordNote note, Voice voice) =>
            NoteExtensions.IsInRange(note, voice);

        public static ChordNote OctaveDown(this ChordNote note) =>
            new ChordNote(NoteExtensions.OctaveDown(note), note.Degree);
        
        public static ChordNote OctaveUp(this ChordNote note) =>
            new ChordNote(NoteExtensions.OctaveUp(note), note.Degree);
    }
