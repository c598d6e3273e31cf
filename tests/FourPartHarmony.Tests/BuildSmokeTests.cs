namespace FourPartHarmony.Tests;

public class BuildSmokeTests
{
    [Fact]
    public void Placeholder() => Assert.True(true);
}
