using FourPartHarmony.ViewModel;
using FphBase.Options;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using MusicLib.Theory;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FourPartHarmony.Tests;

/// <summary>The Voice Leading page's playback and drawings, driven in the launched app.</summary>
[Collection("App")]
public class PlayAndDrawJobTests(LaunchedApp launched)
{
    HeadlessApp App => launched.App;
    VoiceLeadingPageViewModel Vm => App.Services.GetRequiredService<VoiceLeadingPageViewModel>();

    /// <summary>The page in C major with the staff holding the first voicing of each of <paramref name="degrees"/>
    /// (put, then inserted after), the last one selected.</summary>
    void Start(params int[] degrees)
    {
        var old = launched.ResetVoiceLeading();
        // The key's chords and the selected one's voicings are made in the background.
        Assert.True(launched.WaitFor(() => Vm.ScaleChords != old && Vm.VoiceLeadingChords is [var first, ..]
            && first.Chords[0].Degree == Vm.SelectedChord?.Chord.Degree));
        foreach (var degree in degrees)
        {
            App.Tap($"scaleChordsCollection[{degree - 1}]");
            Assert.True(launched.WaitFor(() => Vm.VoiceLeadingChords is [var first, ..] && first.Chords[0].Degree == degree));
            App.Tap(degree == degrees[0] ? "btnPut" : "btnInsertAfter");
        }
    }

    string PlayGlyph => App.Ui.Invoke(() => ((FontImageSource)((ImageButton)App.Find("btnPlay")).Source).Glyph);

    bool ToStartEnabled => App.Ui.Invoke(() => ((VisualElement)App.Find("btnToStart")).IsEnabled);

    [Fact]
    public void PlayFollowsTheChordsFromTheSelectedOneStopStopsAndToStartSelectsTheFirst()
    {
        Start(1, 4, 5);
        var player = FourPartHarmony.App.Player!;
        var played = new List<int>();
        Audio.ChordsPlayer.ChordsPlayerEventHandler record = e => played.Add(e.ChordIndex);
        player.ChordPlayed += record;
        try
        {
            // Played from the first chord and stopped: nothing more sounds, the buttons come back.
            App.Tap("btnToStart");
            App.Tap("btnPlay");
            Assert.True(launched.WaitFor(() => player.IsPlaying));
            Assert.Equal(("stop", false), (PlayGlyph, ToStartEnabled));
            App.Tap("btnPlay");
            var heard = played.Count;
            Assert.Equal("resume", PlayGlyph);
            Assert.True(launched.WaitFor(() => ToStartEnabled));
            Assert.Equal(0, played[0]);
            Assert.Equal(heard, played.Count);

            // Stopped and played again at once: the stopped playback does not cut the new one short.
            played.Clear();
            App.Tap("btnToStart");
            App.Tap("btnPlay");
            Assert.True(launched.WaitFor(() => player.IsPlaying));
            App.Tap("btnPlay");
            App.Tap("btnPlay");
            Assert.True(launched.WaitFor(() => played.Contains(2)), string.Join(",", played));
            Assert.Equal(("stop", 2), (PlayGlyph, Vm.SelectedIndex));
            Assert.True(launched.WaitFor(() => ToStartEnabled && !player.IsPlaying));

            // Played from the selected chord to the end, the selection following.
            played.Clear();
            App.Run(() => Vm.SelectedIndex = 1);
            App.Tap("btnPlay");
            Assert.True(launched.WaitFor(() => ToStartEnabled && !player.IsPlaying));
            Assert.Equal([1, 2], played);
            Assert.Equal((2, "resume"), (Vm.SelectedIndex, PlayGlyph));
            App.Tap("btnToStart");
            Assert.Equal(0, Vm.SelectedIndex);
            Assert.Empty(App.Errors);
        }
        finally
        {
            player.ChordPlayed -= record;
            Start();
        }
    }

    [Fact]
    public void PlayOnAnEmptyStaffStartsNothing()
    {
        Start();
        App.Tap("btnPlay");
        Assert.False(FourPartHarmony.App.Player!.IsPlaying);
        Assert.Equal(("resume", true), (PlayGlyph, ToStartEnabled));
    }

    static int Count(List<string> drawn, string start, string? color = null) =>
        drawn.Count(l => l.StartsWith(start) && (color == null || l.EndsWith(" " + color)));

    [Fact]
    public void DrawingsShowTheChordsTheirErrorsAndTheSelection()
    {
        Start(1, 2);
        try
        {
            Assert.True(launched.WaitFor(() => Vm.Errors.Any(e => e.ErrorType == ErrorType.ParallelFifths)));
            const string head = "DrawString(\"\\uE1D2\"";
            var highlight = ((Color)Application.Current!.Resources["NoteHighlight"]).ToArgbHex();

            // The progression: four note heads a chord, its numerals, the errors in their rule's colour, the
            // selected chord framed.
            var staff = App.Draw("MainVoiceLeadingView");
            Assert.Equal(8, Count(staff, head));
            Assert.Equal(1, Count(staff, "DrawString(\"I\""));
            Assert.Equal(1, Count(staff, "DrawString(\"ii\""));
            Assert.True(Count(staff, "DrawLine", VoiceLeadingOptions.ErrorsColors[ErrorType.ParallelFifths].ToArgbHex()) > 0);
            var frame = staff.Single(l => l.StartsWith("DrawRectangle") && l.EndsWith(highlight));
            App.Run(() => Vm.SelectedIndex = 0);
            Assert.NotEqual(frame, App.Draw("MainVoiceLeadingView").Single(l => l.StartsWith("DrawRectangle") && l.EndsWith(highlight)));
            // A rest after a chord is drawn in its slot, the chord kept.
            var progression = Vm.GrandStaffChords;
            App.Run(() => Vm.GrandStaffChords = [progression[0], null]);
            Assert.Equal(4, Count(App.Draw("MainVoiceLeadingView"), head));
            App.Run(() => Vm.GrandStaffChords = progression);

            // A voicing card, a scale chord's tile, the selected voicing on the keys, the key on the circle.
            Assert.Equal(4, Count(App.Draw("voicingsCollection[0]"), head));
            var tile = App.Draw("scaleChordsCollection[1]");
            Assert.Equal((1, 1), (Count(tile, "DrawString(\"Dm\""), Count(tile, "DrawString(\"ii\"")));
            var keys = Vm.SelectedVoiceLeading!.Chords[0].Notes.Select(n => n.ChromaIndex).Distinct().Count();
            Assert.Equal(keys, Count(App.Draw("pianoKeys"), "FillRectangle", highlight));
            App.Tap("KeySelector");
            Assert.Equal(2, Count(App.Draw("circle"), "DrawString(\"\\uE261\""));
            var chords = Vm.ScaleChords;
            App.Tap("btnOk");
            Assert.True(launched.WaitFor(() => Vm.ScaleChords != chords));
            Assert.Empty(App.Errors);
        }
        finally
        {
            Start();
        }
    }
}
