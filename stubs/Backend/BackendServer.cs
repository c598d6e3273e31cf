// Stand-in for the maker's backend (https://backend.example/api) and content server
// (https://www.harmony-content.example/api/instruments): a small ASP.NET Core app on 127.0.0.1.
// Health answers, device stats are kept and printed, purchase and verify always refuse (no store
// can be asked here), and the instruments archive holds blank placeholder sounds built at start.
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json;
using Common.Backend.Dto;
using Common.Backend.Enum;

namespace Backend;

public sealed class BackendServer : IAsyncDisposable
{
    // The folders AppResourceManager reads under AppDataDirectory, one sound per note name.
    static readonly string[] Folders =
    [
        "Instruments/Voices/Sopranos", "Instruments/Voices/Altos", "Instruments/Voices/Tenors", "Instruments/Voices/Basses",
        "Instruments/Strings/Violins1", "Instruments/Strings/Violins2", "Instruments/Strings/Viola",
        "Instruments/Strings/Cello", "Instruments/Strings/Bass",
    ];

    readonly WebApplication _app;
    readonly ConcurrentQueue<StatsDto> _stats = new();
    readonly ConcurrentQueue<PurchaseDto> _purchases = new();

    /// <summary>Base URL, e.g. http://127.0.0.1:5123; the API is under /api.</summary>
    public string BaseUrl { get; }
    public string ApiUrl => BaseUrl + "/api";
    public IReadOnlyCollection<StatsDto> Stats => _stats;
    public IReadOnlyCollection<PurchaseDto> Purchases => _purchases;
    public byte[] Instruments { get; } = BuildInstruments();
    public TextWriter Log { get; set; } = Console.Out;

    BackendServer(int port)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        _app = builder.Build();
        var version = new ContentVersionDto(Convert.ToHexString(SHA256.HashData(Instruments))[..12].ToLowerInvariant(), Instruments.LongLength);

        _app.MapGet("/api/health", () => "I'm up and running");
        _app.MapPost("/api/stats", (StatsDto stats) =>
        {
            _stats.Enqueue(stats);
            Log.WriteLine("backend: stats " + JsonSerializer.Serialize(stats));
            return Results.Ok();
        });
        _app.MapPost("/api/purchase", (PurchaseDto p) => Refuse("purchase", p));
        _app.MapPost("/api/verify", (PurchaseDto p) => Refuse("verify", p));
        _app.MapGet("/api/instruments/version", () => version);
        _app.MapGet("/api/instruments", () => Results.Bytes(Instruments, "application/zip", "instruments.zip"));
        _app.StartAsync().GetAwaiter().GetResult();
        BaseUrl = _app.Urls.First().TrimEnd('/');
    }

    /// <summary>Starts the servers on 127.0.0.1 (port 0: any free port).</summary>
    public static BackendServer Start(int port = 0) => new(port);

    // No store can confirm a token here, so every purchase is refused as unknown.
    IResult Refuse(string what, PurchaseDto p)
    {
        _purchases.Enqueue(p);
        Log.WriteLine($"backend: {what} {p.ProductId} refused");
        return Results.Ok(new ResponseDto { Status = (int)ResponseStatus.UnknownToken, Message = "Unknown purchase token" });
    }

    // Every note name Note.ToString(true) can give (pitch, accidental, octave 0-8), blank in every folder.
    static byte[] BuildInstruments()
    {
        var ms = new MemoryStream();
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            foreach (var folder in Folders)
                foreach (var pitch in "CDEFGAB")
                    foreach (var acc in new[] { "bb", "b", "", "#", "x" })
                        for (int octave = 0; octave <= 8; octave++)
                            zip.CreateEntry($"{folder}/{pitch}{acc}{octave}.ogg", CompressionLevel.NoCompression)
                                .LastWriteTime = new DateTimeOffset(2024, 1, 1, 0, 0, 0, TimeSpan.Zero);
        return ms.ToArray();
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    public static async Task Main(string[] args)
    {
        await using var server = Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        Console.WriteLine($"backend: listening on {server.BaseUrl} (FPH_BACKEND_URL={server.ApiUrl} FPH_CONTENT_URL={server.ApiUrl}); Ctrl+C stops");
        var done = new TaskCompletionSource();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.TrySetResult(); };
        await done.Task;
    }
}
