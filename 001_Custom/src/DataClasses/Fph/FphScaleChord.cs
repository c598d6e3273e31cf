using MusicLib.Dictionaries;
using MusicLib.Theory.Chords;

namespace Custom.DataClasses.Fph;

/// <summary>
/// A v1 scale chord: triad or seventh, inversion and secondary type instead of packed flags, and no
/// scale tonic (the file's key gives it).
/// </summary>
public class FphScaleChord
{
    public bool Triad { get; set; }
    public Inversion Inversion { get; set; }
    public SecondaryChordType SecondaryType { get; set; }
    public List<FphNote> Notes { get; set; } = new();
    public ScaleInfo ScaleInfo { get; set; }
    public int Degree { get; set; }
}
