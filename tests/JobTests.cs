using System.Linq;
using Xunit;

/// <summary>One short test a job of shared/JOBS.md, played through the host.</summary>
public class JobTests
{
    [Fact]
    public void ReadmeExampleWalksIntoTheFirstLevel()
    {
        var play = new Play();
        Assert.Contains("[Play]", play.Screen);
        Assert.Contains("Tap to start...", play.Do("click Play"));
        Assert.Contains("The cellar", play.Screen);
        play.Do("click Tap");
        Assert.Contains("Player (2,4)", play.Screen);
        Assert.Contains("Player (3,4) player_1_right", play.Do("right"));
        Assert.Empty(UnityEngine.Engine.LoggedExceptions);
    }
}
