using Common.Extensions;

namespace MusicLib.Theory;

/// <summary>
/// The sharps or flats of a key: NoOfAccidentals is negative for flats and positive for sharps.
/// </summary>
public class KeySignature
{
    /// <summary>
    /// Where the signature's sharps and flats sit on the treble staff, in the order they are
    /// written; on the bass staff each sits two octaves lower.
    /// </summary>
    private static readonly Note[] _sharps =
        [Notes.F5, Notes.C5, Notes.G5, Notes.D5, Notes.A4, Notes.E5, Notes.B4];

    private static readonly Note[] _flats =
        [Notes.B4, Notes.E5, Notes.A4, Notes.D5, Notes.G4, Notes.C5, Notes.F4];

    private KeySignature(int noOfAccidentals) => NoOfAccidentals = noOfAccidentals;

    public int NoOfAccidentals { get; }

    private Accidental Accidental => NoOfAccidentals < 0 ? Accidental.Flat : Accidental.Sharp;

    public string AccidentalUnicode => Accidental.GetUnicode();

    /// <summary>
    /// Key lists the keys from seven flats to seven sharps in pairs sharing one signature.
    /// </summary>
    public static KeySignature GetKeySignature(Key key) => new((int)key / 2 - 7);

    public IEnumerable<Note> GetAccidentals(Clef clef)
    {
        var octaveShift = clef == Clef.FClef ? -2 : 0;
        return (NoOfAccidentals < 0 ? _flats : _sharps)
            .Take(Math.Abs(NoOfAccidentals))
            .Select(x => new Note(x.Pitch, x.Octave + octaveShift, Accidental));
    }

    /// <summary>
    /// The accidental to write before the note: null when the signature already implies it,
    /// Natural when the note cancels a signature accidental, otherwise the note's own.
    /// </summary>
    public Accidental? GetAccidentalForNote(Clef clef, Note note)
    {
        var implied = GetAccidentals(clef).Any(x => x.Pitch == note.Pitch) ? Accidental : Accidental.Natural;
        return note.Accidental == implied ? null : note.Accidental;
    }
}
