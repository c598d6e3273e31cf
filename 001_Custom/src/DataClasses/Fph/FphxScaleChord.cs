using MusicLib.Dictionaries;
using MusicLib.Theory;

namespace Custom.DataClasses.Fph;

/// <summary>
/// The scale chord of a saved voicing: its chord notes (the original third/fifth of altered chords
/// kept apart), the scale it was built on and the packed ChordProperties flags.
/// </summary>
public class FphxScaleChord
{
    public FphxScaleChord( List<FphNote> notes, List<FphNote> originalNotes, ScaleInfo scaleInfo, int degree,
        uint chordProperties, Note? scaleTonic )
    {
        Notes = notes;
        OriginalNotes = originalNotes;
        ScaleInfo = scaleInfo;
        Degree = degree;
        ChordProperties = chordProperties;
        ScaleTonic = scaleTonic;
    }

    public List<FphNote> Notes { get; }
    public List<FphNote> OriginalNotes { get; }
    public ScaleInfo ScaleInfo { get; }
    public int Degree { get; }
    public uint ChordProperties { get; }
    /// <summary>
    /// Null in files migrated without a tonic; the loader then uses the key's parallel scale.
    /// </summary>
    public Note? ScaleTonic { get; }
}
