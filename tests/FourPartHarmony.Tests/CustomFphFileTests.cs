/*
 * Round-trips chord progressions through the file formats: a current file is serialized and read
 * back, and a hand-built version-1 file is read and migrated. Each result is then mapped back to
 * voice-leading chords through the key's parallel scales. AssertSameChords compares each chord by
 * its notes, its ordering, its chord type, its base-chord properties, its scale name and its roman
 * numeral.
 */
using System.Text.Json;
using Custom.DataClasses.Fph;
using Custom.Mappers;
using MusicLib.Dictionaries.Scales;
using MusicLib.Extensions;
using MusicLib.Theory;
using MusicLib.Theory.Chords;
using MusicLib.Theory.VoiceLeading;
using MusicLib.Utilities;

namespace FourPartHarmony.Tests;

public class CustomFphFileTests
{
    // As FphFiles reads and writes main.json.
    static readonly JsonSerializerOptions Json = new() { PropertyNameCaseInsensitive = true };

    /// <summary>
    /// Takes the scale's chords for the given properties, picks the one on the 1-based degree and
    /// returns its first root-doubled voicing.
    /// </summary>
    static VoiceLeadingChord Voicing(Scale scale, int degree, ChordProperties properties) =>
        VoiceLeadingChordsGenerator.GenerateChords(scale.GenerateChords(properties)[degree - 1], Doubling.Root)[0];

    static void AssertSameChords(List<VoiceLeadingChord> expected, List<VoiceLeadingChord> actual)
    {
        Assert.Equal(expected.Count, actual.Count);
        for (int i = 0; i < expected.Count; i++)
        {
            Assert.Equal(expected[i].Notes, actual[i].Notes);
            Assert.Equal(0, expected[i].CompareTo(actual[i]));
            Assert.Equal(expected[i].ChordType, actual[i].ChordType);
            Assert.Equal(expected[i].BaseChord.Properties, actual[i].BaseChord.Properties);
            Assert.Equal(expected[i].ScaleChord.Scale.ScaleInfo.Name, actual[i].ScaleChord.Scale.ScaleInfo.Name);
            // The roman numeral is compared through its JSON form, value by value as serialized.
            Assert.Equal(JsonSerializer.Serialize(expected[i].RomanNumeral), JsonSerializer.Serialize(actual[i].RomanNumeral));
        }
    }

    [Fact]
    public void Saving_then_loading_gives_back_the_same_chords()
    {
        var scales = ParallelScales.GetParallelScales(Key.CMin.GetRoot());
        var minor = scales[ScaleMode.Minor];
        // The list covers a plain triad, a sus4 chord, a secondary-dominant seventh in first
        // inversion, a chord from the parallel Dorian scale and a plain seventh. The file must
        // therefore keep each of these properties and the scale each chord came from.
        List<VoiceLeadingChord> chords =
        [
            Voicing(minor, 1, ChordProperties.Triads),
            Voicing(minor, 4, new ChordProperties { Triad = true, Sus4 = true }),
            Voicing(minor, 5, new ChordProperties { Seven = true, Secondary = SecondaryChordType.Dominant, Inversion = Inversion.First }),
            Voicing(scales[ScaleMode.Dorian], 4, ChordProperties.Triads),
            Voicing(minor, 5, new ChordProperties { Seven = true }),
        ];

        var saved = JsonSerializer.Serialize(new FphxFile(Key.CMin, chords), Json);
        var loaded = JsonSerializer.Deserialize<FphxFile>(saved, Json)!;

        Assert.Equal(Key.CMin, loaded.Key);
        // Mapping back uses the same parallel-scale set the chords were built from.
        AssertSameChords(chords, FphFileMapper.GetVoiceLeadingChords(loaded, scales));
    }

    [Fact]
    public void A_v1_file_migrates_to_the_same_chords()
    {
        var scales = ParallelScales.GetParallelScales(Key.EbMaj.GetRoot());
        var major = scales[ScaleMode.Major];
        List<VoiceLeadingChord> chords =
        [
            Voicing(major, 2, new ChordProperties { Seven = true, Inversion = Inversion.First }),
            Voicing(major, 5, new ChordProperties { Triad = true, Inversion = Inversion.Second }),
        ];
        static FphNote Note(ChordNote n) => new() { Pitch = n.Pitch, Octave = n.Octave, Accidental = n.Accidental, Degree = n.Degree };
        var v1 = new FphFile
        {
            Key = Key.EbMaj,
            Chords = chords.Select(c => new FphChord
            {
                Notes = c.Notes.Select(Note).ToList(),
                ScaleChord = new FphScaleChord
                {
                    Triad = c.IsTriad,
                    Inversion = c.Inversion,
                    SecondaryType = c.SecondaryType,
                    Notes = c.BaseChord.Notes.Select(Note).ToList(),
                    ScaleInfo = c.ScaleChord.Scale.ScaleInfo,
                    Degree = c.Degree,
                },
            }).ToList(),
        };

        // The version-1 file is written with default options and read back with the
        // case-insensitive ones, as a stored file would be, before Migrate turns it into the
        // current form.
        var read = JsonSerializer.Deserialize<FphFile>(JsonSerializer.Serialize(v1), Json)!;
        var migrated = FphFileMapper.Migrate(read);

        AssertSameChords(chords, FphFileMapper.GetVoiceLeadingChords(migrated, scales));
    }
}
