using Custom.Engraving.Renderer.Extensions;

using MusicLib.Theory;

namespace Custom.Engraving.Renderer.Options;

/// <summary>
/// Where a clef sits on its five-line staff. Units are staff units: 10 per line gap.
/// </summary>
public class ReferenceClef
{
    public static readonly ReferenceClef G = new( new Note( Pitch.F, 5 ), 3 );
    public static readonly ReferenceClef F = new( new Note( Pitch.A, 3 ), 1 );

    ReferenceClef( Note referenceNote, float clefYSpacesOffset )
    {
        ReferenceNote = referenceNote;
        ClefYSpacesOffset = clefYSpacesOffset;
    }

    /// <summary>
    /// Padding before (and after) the clef glyph.
    /// </summary>
    public float ClefXOffset { get; } = 5;

    /// <summary>
    /// The clef's baseline in line gaps below the top line: the G clef curls round the G4 line,
    /// the F clef's dots frame the F3 line.
    /// </summary>
    public float ClefYSpacesOffset { get; }

    /// <summary>
    /// The note on the top staff line.
    /// </summary>
    public Note ReferenceNote { get; }

    /// <summary>
    /// Ledger lines the note needs: 0 on the staff, n below it, -n above it.
    /// </summary>
    public int GetExtraStaffIndex( Note note )
    {
        int stepsAboveTop = note.GetIndex() - ReferenceNote.GetIndex();
        int stepsBelowBottom = ReferenceNote.GetIndex() - 8 - note.GetIndex();

        if ( stepsAboveTop >= 2 ) return -(stepsAboveTop / 2);
        if ( stepsBelowBottom >= 2 ) return stepsBelowBottom / 2;
        return 0;
    }
}
