namespace MusicLib.Dictionaries;

/// <summary>
/// One scale definition: Name is a ScaleMode member name, Intervals a space-separated list of
/// interval names each measured from the tonic, e.g. "P1 M2 M3 P4 P5 M6 M7".
/// </summary>
public class ScaleInfo
{
    public string Name { get; set; } = default!;
    public string Intervals { get; set; } = default!;
}
