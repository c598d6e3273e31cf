// Stand-in for the platform's UI thread (Android's main looper): one thread running queued work,
// with the dispatcher, timers and synchronization context MAUI and 'await' use on it.
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace MauiHost;

public sealed class HostDispatcher : IDispatcher
{
    readonly BlockingCollection<Action> _queue = new();
    int _running;
    long _lastWork = Environment.TickCount64;

    /// <summary>What the loop caught (an exception the platform would crash on).</summary>
    public event Action<Exception>? Unhandled;

    public Thread UiThread { get; }

    public HostDispatcher()
    {
        UiThread = new Thread(Loop) { IsBackground = true, Name = "UI" };
        UiThread.Start();
    }

    public bool IsDispatchRequired => Thread.CurrentThread != UiThread;

    public bool Dispatch(Action action)
    {
        Interlocked.Exchange(ref _lastWork, Environment.TickCount64);
        _queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        _ = Task.Delay(delay).ContinueWith(_ => Dispatch(action), TaskScheduler.Default);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new HostDispatcherTimer(this);

    void Loop()
    {
        SynchronizationContext.SetSynchronizationContext(new HostSynchronizationContext(this));
        foreach (var work in _queue.GetConsumingEnumerable())
        {
            Interlocked.Increment(ref _running);
            try { work(); }
            catch (Exception e) { Unhandled?.Invoke(e); }
            finally
            {
                Interlocked.Exchange(ref _lastWork, Environment.TickCount64);
                Interlocked.Decrement(ref _running);
            }
        }
    }

    /// <summary>Runs <paramref name="f"/> on the UI thread and waits for it (and for the task it returns).</summary>
    public T Invoke<T>(Func<T> f)
    {
        if (!IsDispatchRequired) return f();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Dispatch(() =>
        {
            try { done.SetResult(f()); }
            catch (Exception e) { done.SetException(e); }
        });
        return done.Task.GetAwaiter().GetResult();
    }

    /// <summary>Waits until no work was queued or running (here, in HTTP or on the thread pool) for <paramref name="quiet"/> (at most <paramref name="max"/>).</summary>
    public void Settle(TimeSpan? quiet = null, TimeSpan? max = null)
    {
        var q = (long)(quiet ?? TimeSpan.FromMilliseconds(150)).TotalMilliseconds;
        var end = Environment.TickCount64 + (long)(max ?? TimeSpan.FromSeconds(10)).TotalMilliseconds;
        while (Environment.TickCount64 < end)
        {
            if (_queue.Count == 0 && Volatile.Read(ref _running) == 0 && HttpWatch.InFlight == 0 && ThreadPool.PendingWorkItemCount == 0
                && Environment.TickCount64 - Math.Max(Interlocked.Read(ref _lastWork), HttpWatch.LastDone) >= q)
                return;
            Thread.Sleep(10);
        }
    }
}

public sealed class HostDispatcherTimer : IDispatcherTimer
{
    readonly HostDispatcher _dispatcher;
    Timer? _timer;

    public HostDispatcherTimer(HostDispatcher dispatcher) => _dispatcher = dispatcher;

    public TimeSpan Interval { get; set; }
    public bool IsRepeating { get; set; } = true;
    public bool IsRunning => _timer != null;
    public event EventHandler? Tick;

    public void Start()
    {
        if (_timer != null) return;
        _timer = new Timer(_ => _dispatcher.Dispatch(() =>
        {
            if (_timer == null) return;
            if (!IsRepeating) Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
    }

    public void Stop()
    {
        _timer?.Dispose();
        _timer = null;
    }
}

/// <summary>Like the platforms: a dispatcher for the UI thread only.</summary>
public sealed class HostDispatcherProvider : IDispatcherProvider
{
    readonly HostDispatcher _ui;
    public HostDispatcherProvider(HostDispatcher ui) => _ui = ui;
    public IDispatcher? GetForCurrentThread() => _ui.IsDispatchRequired ? null : _ui;
}

/// <summary>So that 'await' in the app's code resumes on the UI thread.</summary>
public sealed class HostSynchronizationContext : SynchronizationContext
{
    readonly HostDispatcher _ui;
    public HostSynchronizationContext(HostDispatcher ui) => _ui = ui;
    public override void Post(SendOrPostCallback d, object? state) => _ui.Dispatch(() => d(state));
    public override void Send(SendOrPostCallback d, object? state) => _ui.Invoke(() => { d(state); return 0; });
    public override SynchronizationContext CreateCopy() => this;
}

/// <summary>Counts the HTTP requests under way, so that waiting for the app to be idle includes its network calls.</summary>
static class HttpWatch
{
    static int inFlight;
    static long lastDone;
    public static int InFlight => Volatile.Read(ref inFlight);
    public static long LastDone => Interlocked.Read(ref lastDone);

    static HttpWatch() =>
        DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(new Observer<KeyValuePair<string, object?>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inFlight);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    {
                        Interlocked.Exchange(ref lastDone, Environment.TickCount64);
                        Interlocked.Decrement(ref inFlight);
                    }
                }), (name, _, _) => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }));

    public static void Start() { }

    sealed class Observer<T>(Action<T> next) : IObserver<T>
    {
        public void OnNext(T value) => next(value);
        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
