/*
 * Lists, loads, saves and deletes score files in the app data directory. Files come in two
 * formats: legacy .fph holding plain JSON, and .fphx, a zip archive whose main.json entry holds
 * the JSON. GetFilePath resolves a bare name to whichever format is present, preferring .fph, so
 * loading reads either, while saving always writes .fphx and then deletes a legacy .fph of the
 * same name. Listing and loading return null on failure; saving and deleting report their outcome
 * through a snackbar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Custom.DataClasses.Fph;
using Custom.Mappers;

namespace FphBase.Utilities;

public static class FphFiles
{
    private static readonly JsonSerializerOptions _jsonSerializerOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
    private static readonly IDictionary<DevicePlatform, IEnumerable<string>> fileTypes = new Dictionary<DevicePlatform, IEnumerable<string>>
    {
        { DevicePlatform.Android, new List<string> { "fph" }}
    };

    public static List<string> GetFiles()
    {
        try
        {
            string basePath = FileSystem.Current.AppDataDirectory;

            // Results are names without extension, so a name saved in both formats appears twice.
            var fphFiles = Directory.GetFiles(basePath, "*.fph");
            var fphxFiles = Directory.GetFiles(basePath, "*.fphx");

            return fphFiles.Union(fphxFiles)
                .Select(Path.GetFileNameWithoutExtension)
                .ToList();
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static bool Exists(string filename)
    {
        return File.Exists(GetFilePath(filename));
    }

    public static async Task<FphxFile> LoadFile(string filename)
    {
        try
        {
            var fullPath = GetFilePath(filename);
            await using var fileStream = File.OpenRead(fullPath);
            // Legacy files are deserialized in their old shape and passed through
            // FphFileMapper.Migrate to yield an FphxFile.
            if (fullPath.EndsWith(".fph"))
            {
                using var reader = new StreamReader(fileStream);
                var fphFile = JsonSerializer.Deserialize<FphFile>(await reader.ReadToEndAsync(), options: _jsonSerializerOptions);
                return FphFileMapper.Migrate(fphFile);
            }
            else
            {
                using ZipArchive archive = new(fileStream, ZipArchiveMode.Read, true);
                // The archive is opened with leaveOpen true because the file stream is disposed by
                // its own using; a missing main.json entry leads to an exception and a null
                // return.
                var zipArchiveEntry = archive.GetEntry("main.json");
                using Stream entryStream = zipArchiveEntry.Open();
                using var reader = new StreamReader(entryStream);

                string text = await reader.ReadToEndAsync();

                return JsonSerializer.Deserialize<FphxFile>(text, options: _jsonSerializerOptions);
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static async Task SaveFile(FphxFile file, string filename)
    {
        try
        {
            string fileToDelete = null;
            string fullPath = GetFilePath(filename);
            // Example: if notes.fph exists, fullPath becomes notes.fphx, and notes.fph is removed
            // only after the new file is written, so a failed write leaves the old file in place.
            if (fullPath.EndsWith(".fph"))
            {
                fileToDelete = fullPath;
                fullPath += "x";
            }

            var serialized = JsonSerializer.Serialize(file, options: _jsonSerializerOptions);

            using (var memoryStream = new MemoryStream())
            {
                // The archive must be disposed before copying, because disposing writes its
                // central directory into the memory stream; leaveOpen keeps that stream usable
                // afterwards.
                using (ZipArchive archive = new(memoryStream, ZipArchiveMode.Create, true))
                {
                    var zipArchiveEntry = archive.CreateEntry("main.json");
                    using Stream entryStream = zipArchiveEntry.Open();
                    using StreamWriter streamWriter = new(entryStream);
                    await streamWriter.WriteAsync(serialized);
                }

                using (FileStream fileStream = new(fullPath, FileMode.Create))
                {
                    // Rewinds past the bytes the archive just wrote so CopyTo starts at the
                    // beginning; FileMode.Create truncates an existing file.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    memoryStream.CopyTo(fileStream);
                }
            }

            if (fileToDelete != null)
            {
                await DeleteFile(fileToDelete);
            }
            Alert.Show("File saved: " + filename);
        }
        catch (Exception)
        {
            Alert.Show("File not saved: " + filename);
        }

    }

    public static Task DeleteFile(string filename)
    {
        try
        {
            // Strips any extension and re-resolves through GetFilePath, so the full .fph path
            // passed from SaveFile deletes the .fph even though the .fphx now exists.
            File.Delete(GetFilePath(Path.GetFileNameWithoutExtension(filename)));
            Alert.Show("File deleted: " + filename);

        }
        catch (Exception)
        {
            Alert.Show("File not deleted: " + filename);
        }
        return Task.CompletedTask;
    }

    private static string GetFilePath(string filename)
    {
        // Replaces each character the platform forbids in file names with '-' before the extension
        // is added.
        foreach (var c in Path.GetInvalidFileNameChars())
        {
            filename = filename.Replace(c, '-');
        }

        var basePath = FileSystem.Current.AppDataDirectory;
        string fullPath = Path.Combine(basePath, filename + ".fph");
        if (File.Exists(fullPath))
        {
            return fullPath;
        }
        return Path.Combine(basePath, filename + ".fphx");
    }
}
