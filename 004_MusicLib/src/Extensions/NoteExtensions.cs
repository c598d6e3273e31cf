/*
 * Implements interval transposition for Note and builds octave shifts, semitone steps and sharp
 * respelling on top of it. Every move goes through the private Transpose, which first walks the
 * letter by the interval number. It then sets the accidental to whatever closes the gap between
 * the requested semitone count and that letter's natural pitch. StepUp and StepDown can retry with
 * an augmented unison, which keeps the letter and changes only the accidental.
 */
using MusicLib.Theory;
using System;

namespace MusicLib.Extensions;

public static class NoteExtensions
{
    /// <summary>
    /// Both bounds are inclusive and come from the voice's safe range.
    /// </summary>
    public static bool IsInRange(this Note note, Voice voice) =>
        voice.Range.SafeLow <= note && voice.Range.SafeHigh >= note;

    public static Note OctaveDown(this Note note) =>
        note.TransposeDown("P8");

    public static Note OctaveUp(this Note note) =>
        note.TransposeUp("P8");

    public static Note StepDown(this Note note, bool resolveAccidentals = false)
    {
        var newNote = note.TransposeDown("m2");
        // When resolveAccidentals is set and the minor second lands on a double accidental, Cb or
        // Fb, the step is redone as an augmented unison down, which keeps the original letter.
        if (resolveAccidentals &&
            (newNote.Accidental == Accidental.DoubleSharp || newNote.Accidental == Accidental.DoubleFlat ||
            (newNote.Pitch == Pitch.C && newNote.Accidental == Accidental.Flat) ||
            (newNote.Pitch == Pitch.F && newNote.Accidental == Accidental.Flat)))
        {
            newNote = note.TransposeDown("A1");
        }

        return newNote;
    }

    public static Note StepUp(this Note note, bool resolveAccidentals = false)
    {
        var newNote = note.TransposeUp("m2");
        // Mirrors StepDown: without resolving, E goes up to F; an augmented unison would instead
        // give E#, keeping the letter.
        if (resolveAccidentals && 
            (newNote.Accidental == Accidental.DoubleSharp || newNote.Accidental == Accidental.DoubleFlat ||
            (newNote.Pitch == Pitch.B && newNote.Accidental == Accidental.Sharp) ||
            (newNote.Pitch == Pitch.E && newNote.Accidental == Accidental.Sharp)))
        {
            newNote = note.TransposeUp("A1");
        }

        return newNote;
    }

    public static Note TransposeDown(this Note note, string interval) =>
        note.Transpose(interval, false);

    public static Note TransposeUp(this Note note, string interval) =>
        note.Transpose(interval, true);

    /// <summary>
    /// Respells the note at the same pitch using only naturals or one sharp. Each branch takes a
    /// letter and octave from a transposition, then overrides the accidental. For example, Db goes
    /// down a minor second to C, which is returned as C#.
    /// </summary>
    public static Note WithSingleSharp(this Note note)
    {
        if (note.Accidental == Accidental.Flat)
        {
            var letter = note.TransposeDown("m2");
            // Cb and Fb step down to Bb and Eb, and their naturals B and E are the same pitches as
            // Cb and Fb.
            return note switch
            {
                var n when n.Pitch == Pitch.C || n.Pitch == Pitch.F => new Note(letter.Pitch, letter.Octave, Accidental.Natural),
                _ => new Note(letter.Pitch, letter.Octave, Accidental.Sharp)
            };
        }
        else if (note.Accidental == Accidental.DoubleFlat)
        {
            // Cbb and Fbb need a minor third down (Cbb gives A, returned as A#); other letters
            // drop a major second to a natural, as Dbb becomes C.
            if (note.Pitch == Pitch.C || note.Pitch == Pitch.F)
            {
                var minorThirdDown = note.TransposeDown("m3");
                return new Note(minorThirdDown.Pitch, minorThirdDown.Octave, Accidental.Sharp);
            }

            var majorSecondDown = note.TransposeDown("M2");
            return new Note(majorSecondDown.Pitch, majorSecondDown.Octave, Accidental.Natural);
        }
        else if (note.Accidental == Accidental.Sharp)
        {
            // E# and B# become naturals
            if (note.Pitch == Pitch.E || note.Pitch == Pitch.B)
            {
                var minorSecondUp = note.TransposeUp("m2");
                return new Note(minorSecondUp.Pitch, minorSecondUp.Octave, Accidental.Natural);
            }

            return note;
        }
        else if (note.Accidental == Accidental.DoubleSharp)
        {
            // A major second up gives the target letter, as C## becomes D; E## and B## land a
            // semitone short, so they keep a sharp (E## becomes F#).
            var majorSecondUp = note.TransposeUp("M2");
            if (note.Pitch == Pitch.E || note.Pitch == Pitch.B)
            {
                return new Note(majorSecondUp.Pitch, majorSecondUp.Octave, Accidental.Sharp);
            }

            return new Note(majorSecondUp.Pitch, majorSecondUp.Octave, Accidental.Natural);
        }

        return note;
    }

    /// <summary>
    /// Walks the letter by Number - 1 steps, then compares chromas. For example, with number 3 and
    /// 3 semitones upward, Eb walks to G; G natural lies one semitone above the target, so the
    /// offset is -1, giving Gb. The offset is cast straight to Accidental, so its values are read
    /// as semitone offsets.
    /// </summary>
    private static Note Transpose(this Note note, string interval, bool up)
    {
        var parsed = Interval.GetInterval(interval);
        int step = up ? 1 : -1;
        int octave = note.Octave;
        
        // Step raises or lowers octave through the ref whenever the letter walk wraps around the
        // pitch list.
        Pitch pitch = note.Pitch.Step((parsed.Number - 1) * step, ref octave);
        int rootNatural = new Note(pitch, octave, Accidental.Natural).ChromaIndex;
        int total = note.ChromaIndex + (parsed.Semitones * step);
        int accidental = total - rootNatural;
        
        return new Note(pitch, octave, (Accidental)accidental);
    }
}
