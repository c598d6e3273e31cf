using System.Text.Json;

namespace MusicLib.Dictionaries;

/// <summary>
/// The scale definitions by name. Instance comes filled from Scales.json, embedded in the assembly,
/// which holds the seven modes under their ScaleMode names.
/// </summary>
public class ScaleDictionary : IMusicDictionary<ScaleInfo>
{
    public static ScaleDictionary Instance { get; } = Load();

    public List<ScaleInfo> Data { get; private set; } = [];

    public void Initialize(string json) =>
        Data = JsonSerializer.Deserialize<List<ScaleInfo>>(json) ?? [];

    /// <summary>
    /// The name is matched ignoring case, so "Major" and "major" both work; an unknown name throws.
    /// </summary>
    public ScaleInfo GetScaleInfo(string type) =>
        Data.FirstOrDefault(x => string.Equals(x.Name, type, StringComparison.OrdinalIgnoreCase))
        ?? throw new Common.MusicLibException($"Unknown scale \"{type}\".");

    private static ScaleDictionary Load()
    {
        var dictionary = new ScaleDictionary();
        using var stream = typeof(ScaleDictionary).Assembly.GetManifestResourceStream("MusicLib.Scales.json")!;
        using var reader = new StreamReader(stream);
        dictionary.Initialize(reader.ReadToEnd());
        return dictionary;
    }
}
