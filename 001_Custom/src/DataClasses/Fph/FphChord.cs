namespace Custom.DataClasses.Fph;

/// <summary>
/// A v1 voicing: the four voices and its scale chord.
/// </summary>
public class FphChord
{
    public List<FphNote> Notes { get; set; } = new();
    public FphScaleChord ScaleChord { get; set; }
}
