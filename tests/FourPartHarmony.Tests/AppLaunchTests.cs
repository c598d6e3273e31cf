using FourPartHarmony.Views;

namespace FourPartHarmony.Tests;

[Collection("App")]
public class AppLaunchTests(LaunchedApp launched)
{
    [Fact]
    public void StartShowsVoiceLeadingWithScaleChordsAndSendsStats()
    {
        var app = launched.App;

        Assert.True(launched.WelcomeShown);
        Assert.IsType<VoiceLeadingPage>(app.CurrentPage);
        Assert.Equal(["CM", "Dm", "Em", "FM", "GM", "Am", "B°"],
            app.Items("scaleChordsCollection").Cast<FphBase.DataClasses.ScaleChordElement>().Select(c => c.ChordName));
        Assert.True(launched.WaitFor(() => launched.Backend.Stats.Count > 0), "no stats reached the backend");
        var stats = launched.Backend.Stats.First();
        Assert.Equal("Phone", stats.Idiom);
        Assert.False(string.IsNullOrEmpty(stats.Resolution));
        Assert.Empty(app.Errors);
    }
}
