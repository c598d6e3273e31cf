/*
 * Extends Note with a settable ChordNoteDegree; both constructors feed the base Note fields, and
 * Clone carries the degree into the copy.
 */
using MusicLib.Extensions;
using MusicLib.Dictionaries.Scales;
using System.Diagnostics.CodeAnalysis;

namespace MusicLib.Theory.Chords;

public class ChordNote : Note
{
    #region Constructors

    public ChordNote(Note note, ChordNoteDegree degree)
        : this(note.Pitch, note.Octave, note.Accidental, degree) { }

    public ChordNote(Pitch pitch, int octave, Accidental accidental, ChordNoteDegree degree)
    : base (pitch, octave, accidental)
    {
        Degree = degree;
    }

    #endregion

    #region Properties

    public ChordNoteDegree Degree { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Rebuilds from the base copy so the result is a ChordNote with the same Degree.
    /// </summary>
    public override object Clone()
    {
        return new ChordNote((Note)base.Clone(), Degree);
    }

    #endregion
}
