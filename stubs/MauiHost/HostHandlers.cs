// Stand-in for the platform's handlers and dialogs: handlers that make no native views (so the
// application, window, Shell and pages get a MauiContext and count as shown), and the platform's
// alert, prompt and action-sheet dialogs, answered from the host (see HostDialogs).
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace MauiHost;

sealed class HostApplicationHandler : ApplicationHandler
{
    protected override object CreatePlatformElement() => new object();
}

sealed class HostWindowHandler : WindowHandler
{
    protected override object CreatePlatformElement() => new object();
}

sealed class HostViewHandler : ViewHandler<IView, object>
{
    public HostViewHandler() : base(new PropertyMapper<IView, HostViewHandler>()) { }
    protected override object CreatePlatformView() => new object();
}

/// <summary>The window's services: the app's, plus the dialog delegates MAUI's AlertManager asks for.</summary>
sealed class HostServices(IServiceProvider inner) : IServiceProvider, IKeyedServiceProvider
{
    static readonly Func<Page, AlertArguments, Task<bool>> alert = HostDialogs.ShowAlert;
    static readonly Func<Page, ActionSheetArguments, Task<string>> sheet = HostDialogs.ShowSheet;
    static readonly Func<Page, PromptArguments, Task<string>> prompt = HostDialogs.ShowPrompt;

    public object? GetService(Type serviceType) => inner.GetService(serviceType);

    public object? GetKeyedService(Type serviceType, object? serviceKey) =>
        serviceType == alert.GetType() ? alert
        : serviceType == sheet.GetType() ? sheet
        : serviceType == prompt.GetType() ? prompt
        : (inner as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException("No service " + serviceType);
}

/// <summary>A dialog the app opened and nobody answered yet.</summary>
public sealed class HostDialog
{
    internal Action<string> Answer = null!;
    public string Kind { get; init; } = "";
    public string? Title { get; init; }
    public string? Message { get; init; }
    public IReadOnlyList<string> Buttons { get; init; } = [];
    public override string ToString() =>
        $"{Kind}: \"{Title}\" {Message} [{string.Join(" | ", Buttons)}]";
}

/// <summary>Dialogs wait for an answer (`answer yes|no|TEXT`); an answer given first waits for the next dialog.</summary>
public static class HostDialogs
{
    static readonly List<HostDialog> open = new();
    static readonly Queue<string> queued = new();

    /// <summary>The dialogs shown and not answered, the last on top.</summary>
    public static IReadOnlyList<HostDialog> Open
    {
        get { lock (open) return open.ToArray(); }
    }

    /// <summary>Answers the open dialog on top, or the next one to open: yes / no (accept / cancel), a button's text, or a prompt's text.</summary>
    public static void Answer(string answer)
    {
        HostDialog? top;
        lock (open)
        {
            top = open.LastOrDefault();
            if (top is null)
            {
                queued.Enqueue(answer);
                HostLog.Add($"answer \"{answer}\" kept for the next dialog");
                return;
            }
            open.Remove(top);
        }
        HostLog.Add($"answered {top.Kind} \"{top.Title}\": {answer}");
        top.Answer(answer);
    }

    static Task<T> Show<T>(HostDialog dialog, Func<string, T> result)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        dialog.Answer = a => done.TrySetResult(result(a));
        HostLog.Add(dialog.ToString());
        lock (open)
            open.Add(dialog);
        string? answer = null;
        lock (open)
            if (queued.Count > 0)
                answer = queued.Dequeue();
        if (answer != null)
            Answer(answer);
        return done.Task;
    }

    static bool Is(string answer, string word, string? button) =>
        answer.Equals(word, StringComparison.OrdinalIgnoreCase) || answer.Equals(button, StringComparison.OrdinalIgnoreCase);

    internal static Task<bool> ShowAlert(Page page, AlertArguments a) =>
        Show(new HostDialog { Kind = "alert", Title = a.Title, Message = a.Message, Buttons = new[] { a.Accept, a.Cancel }.OfType<string>().ToList() },
            answer => a.Accept != null && Is(answer, "yes", a.Accept));

    internal static Task<string> ShowSheet(Page page, ActionSheetArguments a) =>
        Show(new HostDialog { Kind = "sheet", Title = a.Title, Buttons = new[] { a.Destruction }.Concat(a.Buttons).Append(a.Cancel).OfType<string>().ToList() },
            answer => Is(answer, "no", a.Cancel) ? a.Cancel : answer);

    internal static Task<string> ShowPrompt(Page page, PromptArguments a) =>
        Show(new HostDialog { Kind = "prompt", Title = a.Title, Message = a.Message, Buttons = [a.Accept, a.Cancel] },
            answer => Is(answer, "no", a.Cancel) ? null! : Is(answer, "yes", a.Accept) ? a.InitialValue ?? "" : answer);
}

/// <summary>Android's named font sizes (FontSize="Title" and the like), in sp.</summary>
sealed class HostFontNamedSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Body or NamedSize.Subtitle => 16,
        NamedSize.Caption => 12,
        NamedSize.Title => 24,
        _ => 14
    };
}
