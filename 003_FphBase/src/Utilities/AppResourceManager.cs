/*
 * Opens the audio sample for one note as a seekable in-memory stream. Piano samples come from the
 * app package; other instruments come from the app data directory, under a folder chosen by the
 * range option and a per-voice map.
 */
using System.Collections.Generic;
using FphBase.Options;
using MusicLib.Theory;
using System.Threading.Tasks;
using System.IO;

namespace FphBase.Utilities;

public static class AppResourceManager
{
    /// <summary>
    /// Maps each voice to a string section for the Strings range; the StringsWithBass map below
    /// shifts the lower three voices down one section so the bass voice lands on Bass.
    /// </summary>
    private static Dictionary<VoiceKind, string> _stringsMap = new Dictionary<VoiceKind, string>
    {
        { VoiceKind.Soprano, "Violins1" },
        { VoiceKind.Alto, "Violins2" },
        { VoiceKind.Tenor, "Viola" },
        { VoiceKind.Bass, "Cello" },
    };

    private static Dictionary<VoiceKind, string> _stringsWithBassMap = new Dictionary<VoiceKind, string>
    {
        { VoiceKind.Soprano, "Violins1" },
        { VoiceKind.Alto, "Viola" },
        { VoiceKind.Tenor, "Cello" },
        { VoiceKind.Bass, "Bass" },
    };

    private static Dictionary<VoiceKind, string> _voicesMap = new Dictionary<VoiceKind, string>
    {
        { VoiceKind.Soprano, "Sopranos" },
        { VoiceKind.Alto, "Altos" },
        { VoiceKind.Tenor, "Tenors" },
        { VoiceKind.Bass, "Basses" },
    };


    public static Stream GetNoteOggStream(Note note, VoiceKind voiceKind, PlaybackInstrument instrument, RangeOptions rangeOptions)
    {
        Stream stream;
        if (instrument == PlaybackInstrument.Piano)
        {
            // Blocks on the async open with Result, since this method is synchronous.
            stream = Microsoft.Maui.Storage.FileSystem.Current.OpenAppPackageFileAsync("Piano/" + note.ToString(true) + ".ogg").Result;
        }
        else
        {
            string folder;

            // Example: a tenor note uses Viola under Strings, Cello under StringsWithBass, and
            // Tenors for any other range option.
            if (rangeOptions == RangeOptions.Strings)
            {
                folder = "Instruments/Strings/" + _stringsMap[voiceKind];
            }
            else if (rangeOptions == RangeOptions.StringsWithBass)
            {
                folder = "Instruments/Strings/" + _stringsWithBassMap[voiceKind];
            }
            else
            {
                folder = "Instruments/Voices/" + _voicesMap[voiceKind];
            }

            stream = File.Open(
                Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, folder + "/" + note.ToString(true) + ".ogg"),
                FileMode.Open,
                FileAccess.Read
            );
        }

        // Copying into memory and closing the source releases the file handle at once and gives
        // the caller a seekable stream; Position is reset to 0 so reading starts at the first
        // byte.
        MemoryStream ret = new MemoryStream();
        stream.CopyTo(ret);
        stream.Close();
        ret.Position = 0;
        return ret;
    }

    public static async Task<string> LoadTextFileAsync(string fileName)
    {
        using var fileStream = await Microsoft.Maui.Storage.FileSystem.Current.OpenAppPackageFileAsync(fileName);
        using var reader = new StreamReader(fileStream);
        return await reader.ReadToEndAsync();
    }
}
