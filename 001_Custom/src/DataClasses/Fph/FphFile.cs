using MusicLib.Theory;

namespace Custom.DataClasses.Fph;

/// <summary>
/// The old v1 file format (plain JSON .fph); FphFileMapper.Migrate turns it into an FphxFile.
/// </summary>
public class FphFile
{
    public Key Key { get; set; }
    public List<FphChord> Chords { get; set; } = new();
}
