using MusicLib.Theory;

namespace MusicLib.Dictionaries.Scales;

public static class ParallelScales
{
    /// <summary>
    /// The scale of every mode on one tonic, by mode.
    /// </summary>
    public static Dictionary<ScaleMode, Scale> GetParallelScales(Note tonic) =>
        Enum.GetValues<ScaleMode>()
            .Where(x => x != ScaleMode.None)
            .ToDictionary(x => x, x => new Scale(tonic, x.ToString()));
}
