/*
 * Loads error descriptions from the packaged ErrorInfos.json once into a static dictionary keyed
 * by error type; InitializeInfo must finish before GetErrorInfo is called, because the dictionary
 * is null until then.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using FphBase.DataClasses;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FphBase.Utilities;

public static class DynamicResources
{
    public static Dictionary<ErrorType, ErrorInfo> ErrorInfo { get; private set; }

    public static ErrorInfo GetErrorInfo(ErrorType errorType)
    {
        // Returns the default value when no entry exists for the error type.
        ErrorInfo.TryGetValue(errorType, out var ret);
        return ret;
    }

    public static async Task InitializeInfo()
    {
        if (ErrorInfo != null)
        {
            return;
        }

        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        string jsonContent = await AppResourceManager.LoadTextFileAsync("ErrorInfos.json");
        var errorInfoList = JsonSerializer.Deserialize<List<ErrorInfo>>(jsonContent, options);

        ErrorInfo = new Dictionary<ErrorType, ErrorInfo>();
        foreach (var info in errorInfoList)
        {
            // A Type string that does not parse leaves errorType at the enum's default, and a
            // later entry with the same key replaces an earlier one.
            System.Enum.TryParse<ErrorType>(info.Type, out var errorType);
            ErrorInfo[errorType] = info;
        }
    }
}
