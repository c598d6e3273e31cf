using System.Text.Json.Serialization;

using MusicLib.Theory;
using MusicLib.Theory.Chords;

namespace Custom.DataClasses.Fph;

/// <summary>
/// The current file format (main.json inside a .fphx zip): the key and the progression.
/// </summary>
public class FphxFile
{
    [JsonConstructor]
    public FphxFile( Key key, List<FphxChord> chords )
    {
        Key = key;
        Chords = chords;
    }

    /// <summary>
    /// Maps the staff's chords for saving; voices are written in VoiceLeadingChord.Notes order.
    /// </summary>
    public FphxFile( Key key, List<VoiceLeadingChord> chords )
        : this( key, chords.Select( x => new FphxChord(
            x.Notes.Select( ToFphNote ).ToList(),
            new FphxScaleChord(
                x.BaseChord.Notes.Select( ToFphNote ).ToList(),
                x.BaseChord.OriginalNotes.Select( ToFphNote ).ToList(),
                x.ScaleChord.Scale.ScaleInfo,
                x.ScaleChord.Degree,
                x.BaseChord.Properties.State.Value,
                x.ScaleChord.Scale.Tonic ) ) ).ToList() )
    {
    }

    public Key Key { get; }
    public List<FphxChord> Chords { get; }

    static FphNote ToFphNote( ChordNote note ) =>
        new() { Pitch = note.Pitch, Octave = note.Octave, Accidental = note.Accidental, Degree = note.Degree };
}
