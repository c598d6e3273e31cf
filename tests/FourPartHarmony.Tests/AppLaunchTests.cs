/*
 * Reads the start screen of the shared launched app: the Voice Leading page with its welcome popup
 * and the seven C major triads in order. It also checks that no start errors occurred and that a
 * first stats report reached the backend with the host's phone idiom and screen size.
 */
using System.Text.RegularExpressions;

namespace FourPartHarmony.Tests;

[Collection("App")]
public class AppLaunchTests(LaunchedApp launched)
{
    [Fact]
    public void StartShowsVoiceLeadingWithScaleChordsAndSendsStats()
    {
        var screen = launched.StartScreen;

        Assert.StartsWith("page: VoiceLeadingPage \"Voice Leading\"", screen);
        Assert.Contains("popup: WelcomePopup", screen);
        Assert.Equal(["CM", "Dm", "Em", "FM", "GM", "Am", "B°"],
            Regex.Matches(screen, "Chord=\"([^\"]+)\"").Select(m => m.Groups[1].Value));
        Assert.Empty(launched.StartErrors);
        Assert.True(launched.WaitFor(() => launched.Backend.Stats.Count > 0), "no stats reached the backend");
        var stats = launched.Backend.Stats.First();
        Assert.Equal(("Phone", "1080x2400x2.625"), (stats.Idiom, stats.Resolution));
    }
}
