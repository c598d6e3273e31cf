using Backend;
using Custom;
using FourPartHarmony.Controls;
using FourPartHarmony.ViewModel;
using FourPartHarmony.Views;
using FphBase.DataClasses;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using MusicLib.Theory;

// The app, Voice's ranges, Preferences and the undo buffer are process-wide: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FourPartHarmony.Tests;

/// <summary>The app launched once per test run, as the platform starts it (MauiProgram.CreateMauiApp on the
/// headless host), talking to the backend stand-in on loopback. Tests that use it join the "App" collection.</summary>
public sealed class LaunchedApp : IDisposable
{
    public BackendServer Backend { get; }
    public HeadlessApp App { get; }
    readonly string _data = Path.Combine(Path.GetTempPath(), "fph-tests-" + Guid.NewGuid().ToString("N"));

    public LaunchedApp()
    {
        Backend = BackendServer.Start();
        Backend.Log = TextWriter.Null;
        Environment.SetEnvironmentVariable("FPH_BACKEND_URL", Backend.ApiUrl);
        Environment.SetEnvironmentVariable("FPH_CONTENT_URL", Backend.ApiUrl);
        App = HeadlessApp.Launch(MauiProgram.CreateMauiApp, _data);
        StartScreen = App.Tree();
        StartErrors = App.Errors.ToList();
        // A first start shows the welcome popup; the user closes it.
        if (App.CurrentPopup is Controls.WelcomePopup) App.Tap("Close");
    }

    /// <summary>What the start showed (the page and popup as text, see HeadlessApp.Tree) and what went wrong then.</summary>
    public string StartScreen { get; }
    public List<Exception> StartErrors { get; }

    /// <summary>Waits (up to 10 s) until <paramref name="condition"/> holds, letting the app work meanwhile.</summary>
    public bool WaitFor(Func<bool> condition)
    {
        for (var end = DateTime.UtcNow.AddSeconds(10); !condition(); Thread.Sleep(20))
            if (DateTime.UtcNow > end) return false;
        App.Settle();
        return true;
    }

    /// <summary>Back to the Voice Leading page in C major with an empty staff and no undo history. The key's chords
    /// are then rebuilt in the background: the scale chords shown before are returned, to wait for the new ones.</summary>
    public List<ScaleChordElement> ResetVoiceLeading()
    {
        for (var i = 0; i < 3 && App.CurrentPopup != null; i++) App.Back();
        if (App.CurrentPage is not VoiceLeadingPage) App.Menu("Voice Leading");
        var vm = App.Services.GetRequiredService<VoiceLeadingPageViewModel>();
        var before = vm.ScaleChords;
        App.Run(() =>
        {
            KeySelectorPopupViewModel.Instance.SelectedKey = Key.CMaj;
            vm.RefreshKey();
            vm.ClearChords();
            ChordProcessor.ResetUndoBuffer();
        });
        return before;
    }

    public void Dispose()
    {
        App.Quit();
        Backend.DisposeAsync().AsTask().GetAwaiter().GetResult();
        try { Directory.Delete(_data, true); } catch (IOException) { }
    }
}

[CollectionDefinition("App", DisableParallelization = true)]
public class AppCollection : ICollectionFixture<LaunchedApp>
{
}
