using MusicLib.Theory;
using MusicLib.Theory.Chords;

namespace Custom.DataClasses.Fph;

/// <summary>
/// A chord note as stored in a file: pitch, octave, accidental and its role in the chord.
/// </summary>
public class FphNote
{
    public Pitch Pitch { get; set; }
    public int Octave { get; set; }
    public Accidental Accidental { get; set; }
    public ChordNoteDegree Degree { get; set; }
}
