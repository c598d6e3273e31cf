// Stand-in for the MAUI platform (MauiApplication and its activity on Android), headless: it
// starts the app through MauiProgram.CreateMauiApp() as the platform does, runs the lifecycle
// (OnStart, OnSleep, OnResume), shows Shell pages, popups and dialogs, and is the user's finger
// (see Screen.cs). One app per process: MAUI's platform state is static.
using System.Reflection;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.LifecycleEvents;

namespace MauiHost;

public sealed partial class HeadlessApp : IPlatformApplication
{
    IServiceScope? _windowScope;
    IMauiContext _windowContext = null!;

    public static HeadlessApp? Current { get; private set; }
    public HostDispatcher Ui { get; } = new();
    public HostFileSystem Files { get; }
    public MauiApp MauiApp { get; private set; } = null!;
    public IServiceProvider Services { get; private set; } = null!;
    public Application Application { get; private set; } = null!;
    IApplication IPlatformApplication.Application => Application;
    public Window Window { get; private set; } = null!;
    /// <summary>Exceptions that reached the UI loop (the platform would have crashed on them).</summary>
    public List<Exception> Errors { get; } = new();
    /// <summary>Set when Back at the root left the app.</summary>
    public bool Closed { get; private set; }

    HeadlessApp(string dataDirectory)
    {
        Files = new HostFileSystem(dataDirectory);
        Ui.Unhandled += e =>
        {
            lock (Errors) Errors.Add(e);
            HostLog.Add("error: " + e);
        };
    }

    /// <summary>Starts the app as the platform does: <paramref name="createMauiApp"/> is MauiProgram.CreateMauiApp;
    /// the app's files live under <paramref name="dataDirectory"/>.</summary>
    public static HeadlessApp Launch(Func<MauiApp> createMauiApp, string dataDirectory)
    {
        if (Current != null) throw new InvalidOperationException("One app per process: the platform's state is static.");
        var app = Current = new HeadlessApp(dataDirectory);
        app.Run(() => app.Start(createMauiApp));
        return app;
    }

    void Start(Func<MauiApp> createMauiApp)
    {
        HttpWatch.Start();
        DispatcherProvider.SetCurrent(new HostDispatcherProvider(Ui));
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, [(Func<bool>)(() => !Ui.IsDispatchRequired), (Action<Action>)(a => Ui.Dispatch(a))]);
        Essentials.Install(Files);
        DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, HostFontNamedSizes>();
        Popup.OpenPopupsChanged += (s, _) =>
            HostLog.Add($"popup: {s!.GetType().Name} {(((Popup)s).IsOpen ? "shown" : "closed")}");
        Snackbar.Shown += (s, _) => HostLog.Add($"snackbar: {((Snackbar)s!).Text}");
        Toast.Shown += (s, _) => HostLog.Add($"toast: {((Toast)s!).Text}");
        Plugin.MauiMTAdmob.Controls.MTAdView.Requested += (s, _) => HostLog.Add($"ad: banner {((Plugin.MauiMTAdmob.Controls.MTAdView)s!).AdsId} requested");
        IPlatformApplication.Current = this;

        MauiApp = createMauiApp();
        var appContext = new MauiContext(MauiApp.Services);
        Services = appContext.Services;
        Application = (Application)Services.GetRequiredService<IApplication>();
        var applicationHandler = new HostApplicationHandler();
        applicationHandler.SetMauiContext(appContext);
        applicationHandler.SetVirtualView(Application);

        // The activity is created: Android's OnCreate lifecycle events run (with a first-start, empty state).
        foreach (var onCreate in Services.GetService<ILifecycleEventService>()?.GetEventDelegates<Delegate>("OnCreate") ?? [])
            onCreate.DynamicInvoke(onCreate.GetType().GetMethod("Invoke")!.GetParameters().Select((p, i) => i == 0 ? Activator.CreateInstance(p.ParameterType) : null).ToArray());

        // A window scope, as the platform makes for each window.
        _windowScope = MauiApp.Services.CreateScope();
        _windowContext = new MauiContext(new HostServices(_windowScope.ServiceProvider));
        foreach (var service in _windowScope.ServiceProvider.GetServices<IMauiInitializeScopedService>())
            service.Initialize(_windowScope.ServiceProvider);
        Window = (Window)((IApplication)Application).CreateWindow(new ActivationState(_windowContext));
        var windowHandler = new HostWindowHandler();
        windowHandler.SetMauiContext(_windowContext);
        windowHandler.SetVirtualView(Window);
        ShowPages();
        ((IWindow)Window).Created();
        ((IWindow)Window).Activated();
    }

    /// <summary>Runs <paramref name="action"/> on the UI thread, then waits until the app is idle.</summary>
    public void Run(Action action) => Run(() => { action(); return 0; });

    public T Run<T>(Func<T> f)
    {
        try { return Ui.Invoke(f); }
        finally { Settle(); }
    }

    /// <summary>Waits until the UI thread has had nothing to do for a moment, then shows what pages came up.</summary>
    public void Settle()
    {
        Ui.Settle();
        Ui.Invoke(() => { ShowPages(); return 0; });
        Ui.Settle(TimeSpan.FromMilliseconds(20));
    }

    /// <summary>What the platform's renderers do: the window's page, the Shell's current page and pushed pages get a
    /// (do-nothing) handler; a ShellContent's page is made from its template when its section is shown.</summary>
    void ShowPages()
    {
        if (Window?.Page is null) return;
        Attach(Window.Page);
        if (Window.Page is Shell shell && shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
            Attach(content.GetOrCreateContent());
        foreach (var page in Window.Page.Navigation.NavigationStack.Concat(Window.Navigation.ModalStack))
            if (page != null)
                Attach(page);
        foreach (var popup in Popup.OpenPopups)
            Attach(popup);
    }

    void Attach(VisualElement element)
    {
        if (element.Handler != null) return;
        var handler = new HostViewHandler();
        handler.SetMauiContext(_windowContext);
        element.Handler = handler;
    }

    /// <summary>The page the user sees: the top modal page, else the Shell's (or navigation's) current page.</summary>
    public Page CurrentPage => Ui.Invoke(() =>
        Window.Navigation.ModalStack.LastOrDefault()
        ?? (Window.Page as Shell)?.CurrentPage
        ?? (Window.Page as NavigationPage)?.CurrentPage
        ?? Window.Page!);

    /// <summary>The popup on top, if one is open.</summary>
    public Popup? CurrentPopup => Popup.OpenPopups.LastOrDefault();

    /// <summary>The dialog (alert, prompt, sheet) on top, if one waits for an answer.</summary>
    public HostDialog? CurrentDialog => HostDialogs.Open.LastOrDefault();

    /// <summary>Answers the open dialog, or the next one (yes / no / a button's text / a prompt's text).</summary>
    public void Answer(string answer) => Run(() => HostDialogs.Answer(answer));

    /// <summary>The app goes to the background (OnSleep).</summary>
    public void Sleep() => Run(() => { HostLog.Add("app: to the background"); ((IWindow)Window).Deactivated(); ((IWindow)Window).Stopped(); });

    /// <summary>The app comes back (OnResume).</summary>
    public void Resume() => Run(() => { HostLog.Add("app: back from the background"); ((IWindow)Window).Resumed(); ((IWindow)Window).Activated(); });

    /// <summary>The Back key: cancels a dialog, closes a popup (one that cannot be dismissed throws), else goes to the
    /// page (Shell); at the root the app may close.</summary>
    public void Back() => Run(() =>
    {
        if (CurrentDialog is { } dialog)
            HostDialogs.Answer("no");
        else if (CurrentPopup is { } popup)
        {
            if (popup.CanBeDismissedByTappingOutsideOfPopup) popup.Close();
            else throw new InvalidOperationException($"{popup.GetType().Name} cannot be dismissed with Back (use its buttons)");
        }
        else if (!((IWindow)Window).BackButtonClicked())
        {
            Closed = true;
            HostLog.Add("app: closed by Back");
            ((IWindow)Window).Deactivated();
            ((IWindow)Window).Stopped();
        }
    });

    /// <summary>Opens the Shell flyout entry (page or menu item) with this title.</summary>
    public void Menu(string title) => Run(() =>
    {
        if (CurrentPopup != null || CurrentDialog != null)
            throw new InvalidOperationException("a popup or dialog covers the menu");
        var shell = (Shell)Window.Page!;
        var entry = ((IShellController)shell).GenerateFlyoutGrouping().SelectMany(g => g)
            .FirstOrDefault(e => string.Equals(e is MenuItem m ? m.Text : (e as BaseShellItem)?.Title, title, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException($"no menu entry \"{title}\"");
        shell.FlyoutIsPresented = true;
        ((IShellController)shell).OnFlyoutItemSelected(entry);
        shell.FlyoutIsPresented = false;
    });

    /// <summary>Shell navigation to a route.</summary>
    public void Go(string route)
    {
        var done = Ui.Invoke(() => ((Shell)Window.Page!).GoToAsync(route));
        Settle();
        done.GetAwaiter().GetResult();
    }

    /// <summary>Ends the app (the window is destroyed).</summary>
    public void Quit()
    {
        Run(() =>
        {
            if (!Closed)
            {
                ((IWindow)Window).Deactivated();
                ((IWindow)Window).Stopped();
            }
            Closed = true;
            ((IWindow)Window).Destroying();
        });
        _windowScope?.Dispose();
    }
}
