namespace Custom.DataClasses.Fph;

/// <summary>
/// One saved voicing: the four voices in VoiceLeadingChord's order (bass, tenor, alto, soprano)
/// and its scale chord.
/// </summary>
public class FphxChord
{
    public FphxChord( List<FphNote> notes, FphxScaleChord scaleChord )
    {
        Notes = notes;
        ScaleChord = scaleChord;
    }

    public List<FphNote> Notes { get; }
    public FphxScaleChord ScaleChord { get; }
}
