namespace MusicLib.Dictionaries;

/// <summary>
/// One chord shape: Intervals is a space-separated list of interval names measured from the root,
/// e.g. "P1 M3 P5 m7".
/// </summary>
public class ChordInfo
{
    public string Intervals { get; set; } = default!;
}
