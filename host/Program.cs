// The host example: starts the backend stand-in on a loopback port and points the app at it,
// launches the app on the headless platform (stubs/MauiHost) as Android would, prints the shown
// page, then reads the user's commands from standard input (one per line; see Help).
using System.Globalization;
using Backend;
using MauiHost;

const string Help = """
    commands: tree | tap NAME [X Y] | select NAME INDEX | set NAME VALUE | menu TITLE | go ROUTE | back
              answer yes|no|TEXT | sleep | resume | draw NAME | quit
    """;

await using var backend = BackendServer.Start();
Environment.SetEnvironmentVariable("FPH_BACKEND_URL", backend.ApiUrl);
Environment.SetEnvironmentVariable("FPH_CONTENT_URL", backend.ApiUrl);

// The phone's storage: FPH_APPDATA keeps it between runs; else a fresh folder for this run.
var data = Environment.GetEnvironmentVariable("FPH_APPDATA");
var fresh = data is null;
data ??= Path.Combine(Path.GetTempPath(), "fph-host-" + Environment.ProcessId);
Console.WriteLine($"backend: {backend.ApiUrl}; app data: {data}");

HostLog.Added += line => Console.WriteLine(line.Split('\n').Length > 12 ? string.Join('\n', line.Split('\n').Take(12)) + "\n   ..." : line);
var app = HeadlessApp.Launch(FourPartHarmony.MauiProgram.CreateMauiApp, data);
Console.Write(app.Tree());

var echo = Console.IsInputRedirected;
var quit = false;
while (!quit && !app.Closed && Console.ReadLine() is { } line)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith('#')) continue;
    if (echo) Console.WriteLine("> " + line);
    var space = line.IndexOf(' ');
    var command = space < 0 ? line : line[..space];
    var arg = space < 0 ? "" : line[(space + 1)..].Trim();
    var shown = Shown();
    try
    {
        switch (command)
        {
            case "tree": Console.Write(app.Tree()); break;
            case "tap":
                var at = arg.Split(' ');
                if (at.Length == 3 && double.TryParse(at[1], CultureInfo.InvariantCulture, out var x) && double.TryParse(at[2], CultureInfo.InvariantCulture, out var y))
                    app.Tap(at[0], new Point(x, y));
                else
                    app.Tap(arg);
                break;
            case "select":
                var last = arg.LastIndexOf(' ');
                app.Select(arg[..last], int.Parse(arg[(last + 1)..]));
                break;
            case "set":
                var first = arg.IndexOf(' ');
                app.Set(first < 0 ? arg : arg[..first], first < 0 ? "" : arg[(first + 1)..]);
                break;
            case "menu": app.Menu(arg); break;
            case "go": app.Go(arg); break;
            case "back": app.Back(); break;
            case "answer": app.Answer(arg); break;
            case "sleep": app.Sleep(); break;
            case "resume": app.Resume(); break;
            case "draw": app.Draw(arg).ForEach(Console.WriteLine); break;
            case "quit": quit = true; break;
            default: Console.WriteLine(Help); break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + (e is System.Reflection.TargetInvocationException { InnerException: { } inner } ? inner : e).Message);
        if (Environment.GetEnvironmentVariable("FPH_HOST_TRACE") != null) Console.WriteLine(e);
    }
    if (Shown() != shown) Console.WriteLine(Shown());
}
app.Quit();
if (fresh) Directory.Delete(data, true);

// The page, popup and dialog on top, in a line.
string Shown() =>
    $"page: {app.CurrentPage.GetType().Name} \"{app.CurrentPage.Title}\""
    + (app.CurrentPopup is { } popup ? $"; popup: {popup.GetType().Name}" : "")
    + (app.CurrentDialog is { } dialog ? $"; {dialog}" : "");
