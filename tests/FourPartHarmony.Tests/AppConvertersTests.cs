/*
 * Checks that each voice-leading rule except None converts to a non-blank short description, and
 * that the description converts back to the same rule. The error texts are loaded once with the
 * process-wide file-system service swapped for the headless host's, rooted in the temp folder, and
 * the old service is put back even if loading throws.
 */
using System.Globalization;
using System.Reflection;
using FourPartHarmony.Converters;
using FphBase.Utilities;
using MauiHost;
using Microsoft.Maui.Storage;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FourPartHarmony.Tests;

/// <summary>
/// The app's error texts come from the shipped ErrorInfos.json, read through the platform's
/// app-package files (the headless host's); run alone, since the files service is process-wide.
/// </summary>
[CollectionDefinition(nameof(AppConvertersTests), DisableParallelization = true)]
public class AppConvertersCollection { }

[Collection(nameof(AppConvertersTests))]
public sealed class AppConvertersTests
{
    [Fact]
    public async Task EveryRuleHasItsOwnShortDescription()
    {
        // Reflection finds FileSystem's non-public static field of type IFileSystem, the service
        // that the app's package-file reads go through.
        var field = typeof(FileSystem).GetFields(BindingFlags.NonPublic | BindingFlags.Static).First(f => f.FieldType == typeof(IFileSystem));
        var previous = field.GetValue(null);
        field.SetValue(null, new HostFileSystem(Path.GetTempPath()));
        try { await DynamicResources.InitializeInfo(); }
        finally { field.SetValue(null, previous); }

        var converter = new ErrorTypeToStringConverter();
        foreach (var rule in Enum.GetValues<ErrorType>().Where(x => x != ErrorType.None))
        {
            var text = (string)converter.Convert(rule, typeof(string), null!, CultureInfo.InvariantCulture);
            Assert.False(string.IsNullOrWhiteSpace(text), $"{rule} has no short description");
            // This also fails if two rules share a text, since ConvertBack can give back only one
            // of them.
            Assert.Equal(rule, converter.ConvertBack(text, typeof(ErrorType), null!, CultureInfo.InvariantCulture));
        }
    }
}
