/*
 * Converts between stored chord-progression file classes and the music-theory types.
 * GetVoiceLeadingChords builds one VoiceLeadingChord per stored chord, reusing a scale from the
 * caller's parallel-scale table when the stored tonic allows it. Migrate rebuilds an older file as
 * an FphxFile, deriving chord properties and setting each chord's scale tonic from the file key.
 * GetChordNote is the note conversion both paths share.
 */
using Custom.DataClasses.Fph;

using MusicLib.Common;
using MusicLib.Dictionaries.Scales;
using MusicLib.Theory;
using MusicLib.Theory.Chords;

namespace Custom.Mappers;

public static class FphFileMapper
{
    /// <summary>
    /// Each chord must hold at least four notes, read as bass, tenor, alto and soprano in that
    /// order (VoiceLeadingChord.Notes order, as FphxFile writes them).
    /// </summary>
    public static List<VoiceLeadingChord> GetVoiceLeadingChords( FphxFile fphFile,
            Dictionary<ScaleMode, Scale> parallelScales )
    {
        List<VoiceLeadingChord> chords = new();

        foreach ( FphxChord fphChord in fphFile.Chords )
        {
            // Notes after the fourth are ignored.
            ChordNote bass = GetChordNote(fphChord.Notes[0] );
            ChordNote tenor = GetChordNote( fphChord.Notes[ 1 ] );
            ChordNote alto = GetChordNote( fphChord.Notes[ 2 ] );
            ChordNote soprano = GetChordNote( fphChord.Notes[ 3 ] );

            ScaleChord scaleChord = GetScaleChord( fphChord.ScaleChord, parallelScales );

            var chord = new VoiceLeadingChord( bass, tenor, alto, soprano,scaleChord );
            chords.Add( chord );
        }

        return chords;
    }

    static ScaleChord GetScaleChord( FphxScaleChord scaleChord, Dictionary<ScaleMode, Scale> parallelScales )
    {
        ChordProperties properties = new ChordProperties( scaleChord.ChordProperties );

        // The chord's notes and its OriginalNotes are converted separately.
        ChordNote[] notes = scaleChord.Notes.Select( x => GetChordNote( x ) ).ToArray();
        Chord chord = new Chord( properties, notes );
        chord.OriginalNotes = scaleChord.OriginalNotes.Select( x => GetChordNote( x ) ).ToList();

        // If the name does not parse, the result is ignored and scaleMode keeps its default value.
        Enum.TryParse( scaleChord.ScaleInfo.Name, out ScaleMode scaleMode );

        // The table scale is reused when the stored tonic is null or matches it; otherwise a new
        // Scale is built from the stored tonic and info. The mode must be in the table in every
        // case, or the indexer throws.
        Scale scale = scaleChord.ScaleTonic == null || parallelScales[scaleMode].Tonic == scaleChord.ScaleTonic
            ? parallelScales[scaleMode]
            : new Scale( scaleChord.ScaleTonic, scaleChord.ScaleInfo );

        ScaleChord scaleChordValue = new ScaleChord( 
            scale, 
            chord, 
            scaleChord.Degree, 
            properties.Secondary );

        return scaleChordValue;
    }
    static ChordNote GetChordNote( FphNote fphNote )
    {
        return new ChordNote( fphNote.Pitch, fphNote.Octave, fphNote.Accidental, fphNote.Degree );
    }


    // Migrate the old v1 file to current version - create a v2 file
    public static FphxFile Migrate( FphFile oldFile )
    {
        // Convert old scale chords to new scale chords
        List<FphxChord> newChords = new();

        // Builds one new chord per old chord, in order, with an empty OriginalNotes list.
        foreach ( FphChord chord in oldFile.Chords )
        {
            // Seven is the negation of Triad, so every migrated chord is either a triad or a
            // seventh.
            ChordProperties chordProperties = new()
            {
                Triad = chord.ScaleChord.Triad,
                Seven = !chord.ScaleChord.Triad,
                Inversion = chord.ScaleChord.Inversion,
                Secondary = chord.ScaleChord.SecondaryType,
            };

            // Every chord's scale tonic comes from the file key, whatever chord it is.
            Scale scale = new Scale( oldFile.Key );

            // State.Value throws if the properties give no state.
            FphxScaleChord scaleChord = new FphxScaleChord(
                chord.ScaleChord.Notes,
                new List<FphNote>(),
                chord.ScaleChord.ScaleInfo,
                chord.ScaleChord.Degree,
                chordProperties.State.Value,
                scale.Tonic
            );
            FphxChord newChord = new FphxChord( chord.Notes, scaleChord );
            newChords.Add( newChord );
        }

        FphxFile newFile = new FphxFile( oldFile.Key, newChords );
        return newFile;
    }
}
