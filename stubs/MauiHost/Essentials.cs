// Stand-ins for MAUI Essentials on the headless platform: an Android phone's display and device
// info, a network that is up, files in a host folder, preferences kept in a file, and mail,
// browser and share requests written to the host's log instead of leaving the machine.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace MauiHost;

/// <summary>What the platform showed or was asked to do (alerts, popups, mail, browser, share...), in order.</summary>
public static class HostLog
{
    static readonly ConcurrentQueue<string> lines = new();
    public static event Action<string>? Added;
    public static IReadOnlyCollection<string> Lines => lines;
    public static void Add(string line)
    {
        lines.Enqueue(line);
        Added?.Invoke(line);
    }
}

static class Essentials
{
    // Essentials' static entry points keep internal setters for platforms (SetDefault/SetCurrent).
    public static void Install(HostFileSystem files)
    {
        Set(typeof(Preferences), "SetDefault", new HostPreferences(Path.Combine(files.AppDataDirectory, "preferences.json")));
        Set(typeof(FileSystem), "SetCurrent", files);
        Set(typeof(DeviceDisplay), "SetCurrent", new HostDeviceDisplay());
        Set(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        Set(typeof(Connectivity), "SetCurrent", new HostConnectivity());
        Set(typeof(AppInfo), "SetCurrent", new HostAppInfo());
        Set(typeof(Email), "SetDefault", new HostEmail());
        Set(typeof(Browser), "SetDefault", new HostBrowser());
        Set(typeof(Share), "SetDefault", new HostShare());
        Set(typeof(HapticFeedback), "SetDefault", new HostHaptics());
    }

    static void Set(Type type, string setter, object implementation) =>
        type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, [implementation]);
}

/// <summary>Preferences kept as JSON in a file of the app-data folder.</summary>
public sealed class HostPreferences : IPreferences
{
    readonly string _file;
    readonly Dictionary<string, string> _values;

    public HostPreferences(string file)
    {
        _file = file;
        _values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new() : new();
    }

    static string Key(string key, string? sharedName) => sharedName is null ? key : sharedName + "/" + key;

    public bool ContainsKey(string key, string? sharedName = null)
    {
        lock (_values) return _values.ContainsKey(Key(key, sharedName));
    }

    public void Remove(string key, string? sharedName = null)
    {
        lock (_values) { _values.Remove(Key(key, sharedName)); Save(); }
    }

    public void Clear(string? sharedName = null)
    {
        lock (_values)
        {
            foreach (var k in _values.Keys.Where(k => sharedName is null ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList())
                _values.Remove(k);
            Save();
        }
    }

    /// <summary>
    /// Any value is stored through Convert.ToString here, while MAUI's Preferences throws
    /// NotSupportedException for types outside the ones it supports.
    /// </summary>
    public void Set<T>(string key, T value, string? sharedName = null)
    {
        lock (_values)
        {
            if (value is null)
                _values.Remove(Key(key, sharedName));
            else
                _values[Key(key, sharedName)] = value is DateTime d ? d.ToBinary().ToString(CultureInfo.InvariantCulture)
                    : Convert.ToString(value, CultureInfo.InvariantCulture)!;
            Save();
        }
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        string? s;
        lock (_values)
            if (!_values.TryGetValue(Key(key, sharedName), out s))
                return defaultValue;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (type == typeof(DateTime)) return (T)(object)DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture));
        if (type == typeof(DateTimeOffset)) return (T)(object)DateTimeOffset.Parse(s, CultureInfo.InvariantCulture);
        return (T)Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    void Save() => File.WriteAllText(_file, JsonSerializer.Serialize(_values));
}

/// <summary>The app's folders in a host folder; app-package files from the AppPackage folder beside the host.</summary>
public sealed class HostFileSystem : IFileSystem
{
    readonly string _root;

    public HostFileSystem(string root)
    {
        _root = root;
        Directory.CreateDirectory(AppDataDirectory);
        Directory.CreateDirectory(CacheDirectory);
    }

    public static string PackageDirectory => Path.Combine(AppContext.BaseDirectory, "AppPackage");
    public string CacheDirectory => Path.Combine(_root, "cache");
    public string AppDataDirectory => Path.Combine(_root, "files");

    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(Path.Combine(PackageDirectory, filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) =>
        Task.FromResult(File.Exists(Path.Combine(PackageDirectory, filename)));
}

/// <summary>A phone's display: 1080x2400 pixels at density 2.625.</summary>
public sealed class HostDeviceDisplay : IDeviceDisplay
{
    bool _keepScreenOn;
    /// <summary>
    /// Here the value is only remembered and logged; on a phone it keeps the screen from turning
    /// off.
    /// </summary>
    public bool KeepScreenOn
    {
        get => _keepScreenOn;
        set { _keepScreenOn = value; HostLog.Add($"display: keep screen on {value}"); }
    }
    public DisplayInfo MainDisplayInfo { get; } = new(1080, 2400, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);
    /// <summary>
    /// Never raised here, since the display info never changes.
    /// </summary>
    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged;
}

public sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => "Headless phone";
    public string Manufacturer => "MauiHost";
    public string Name => "headless";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

public sealed class HostConnectivity : IConnectivity
{
    /// <summary>
    /// The network is always up here and ConnectivityChanged is never raised, unlike MAUI, which
    /// reports each change of the phone's connection.
    /// </summary>
    public NetworkAccess NetworkAccess => NetworkAccess.Internet;
    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;
}

public sealed class HostAppInfo : IAppInfo
{
    public string PackageName => "com.example.fourpartharmony";
    public string Name => "Four-part Harmony";
    public string VersionString => "1.0";
    public Version Version => new(1, 0);
    public string BuildString => "1";
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    public void ShowSettingsUI() => HostLog.Add("settings: app settings opened");
}

public sealed class HostEmail : IEmail
{
    /// <summary>False when the phone has no mail app (FPH_NO_EMAIL set).</summary>
    public bool IsComposeSupported { get; set; } = Environment.GetEnvironmentVariable("FPH_NO_EMAIL") is null;
    /// <summary>
    /// This writes to the log even when IsComposeSupported is false, while MAUI throws
    /// FeatureNotSupportedException in that case.
    /// </summary>
    public Task ComposeAsync(EmailMessage? message)
    {
        HostLog.Add($"email: to {string.Join(",", message?.To ?? [])} subject \"{message?.Subject}\"");
        return Task.CompletedTask;
    }
}

public sealed class HostBrowser : IBrowser
{
    /// <summary>False when the phone has no browser (FPH_NO_BROWSER set): opening fails as on Android.</summary>
    public bool Installed { get; set; } = Environment.GetEnvironmentVariable("FPH_NO_BROWSER") is null;

    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        if (!Installed)
            throw new InvalidOperationException($"No Activity found to handle Intent {{ act=android.intent.action.VIEW dat={uri} }}");
        HostLog.Add($"browser: {uri}");
        return Task.FromResult(true);
    }
}

public sealed class HostShare : IShare
{
    public Task RequestAsync(ShareTextRequest request)
    {
        HostLog.Add($"share: \"{request.Title}\" {request.Uri} {request.Text}");
        return Task.CompletedTask;
    }

    public Task RequestAsync(ShareFileRequest request)
    {
        HostLog.Add($"share: file {request.File?.FullPath}");
        return Task.CompletedTask;
    }

    public Task RequestAsync(ShareMultipleFilesRequest request)
    {
        HostLog.Add($"share: files {string.Join(",", request.Files?.Select(f => f.FullPath) ?? [])}");
        return Task.CompletedTask;
    }
}

public sealed class HostHaptics : IHapticFeedback
{
    public bool IsSupported => true;
    /// <summary>
    /// Does nothing here, where a phone would vibrate.
    /// </summary>
    public void Perform(HapticFeedbackType type) { }
}
