/*
 * Fetches the instrument sample pack from a content service whose base address comes from the
 * FPH_CONTENT_URL environment variable, with a built-in fallback. GetVersion only reads the
 * published version; DownloadInstruments also extracts the pack into the app data directory, where
 * AppResourceManager reads non-piano samples, and records the result in settings.
 */
using System;
using System.IO.Compression;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Common.Backend.Dto;
using FphBase.Interfaces;

namespace FphBase.Utilities
{
    public class InstrumentLibrary : IInstrumentLibrary
    {
        private readonly ISettings _settings;

        public InstrumentLibrary(ISettings settings)
        {
            _settings = settings;
        }

        private static readonly JsonSerializerOptions _jsonSerializerOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        public async Task<ContentVersionDto> GetVersion()
        {
            // Any failure, whether network, reading or JSON, yields null.
            try
            {
                using HttpClient client = new();
                using var versionResponse = await client.GetAsync((Environment.GetEnvironmentVariable("FPH_CONTENT_URL") ?? "https://www.harmony-content.example/api") + "/instruments/version");
                var json = await versionResponse.Content.ReadAsStringAsync();

                return JsonSerializer.Deserialize<ContentVersionDto>(json, _jsonSerializerOptions);
            }
            catch (Exception)
            {

            }

            return null;
        }

        public async Task<bool> DownloadInstruments()
        {
            ContentVersionDto version;
            try
            {
                using HttpClient client = new();

                // The version is read before the archive, so the stored version is the one
                // published when the download started.
                using var versionResponse = await client.GetAsync((Environment.GetEnvironmentVariable("FPH_CONTENT_URL") ?? "https://www.harmony-content.example/api") + "/instruments/version");

                var json = await versionResponse.Content.ReadAsStringAsync();

                version = JsonSerializer.Deserialize<ContentVersionDto>(json, _jsonSerializerOptions);

                using var response = await client.GetAsync((Environment.GetEnvironmentVariable("FPH_CONTENT_URL") ?? "https://www.harmony-content.example/api") + "/instruments");

                using var stream = await response.Content.ReadAsStreamAsync();

                using var archive = new ZipArchive(stream);
                // Overwrites files of the same name and keeps other files already in the
                // directory.
                archive.ExtractToDirectory(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, overwriteFiles: true);
            }
            catch (Exception)
            {

                return false;
            }

            // Settings change only after extraction succeeded; any exception above returns false
            // and leaves them untouched.
            _settings.InstrumentsDownloaded = true;
            _settings.InstrumentsVersion = version.Version;

            return true;
        }
    }
}
