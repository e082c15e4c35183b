/*
 * Runs the game through the test host and checks its printed log and GameState. In the second test
 * a 2560x1440 screen is scaled by 1/1.5, so it prints 1706x960, and fScale goes from 3 to 2.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootWaitsAQuarterSecondThenLoadsTheRondoMenu()
    {
        string output = Run.Host("--seconds", "1");

        Assert.Contains("[  0.000] scene boot", output);
        Assert.Contains("[  0.250] scene sceneRondo", output);
        Assert.DoesNotContain("screen ", output);
        Assert.Equal(Screen.dpi / 0.0254f, GameState.DotsPerMeter, 2);
    }

    [Fact]
    public void ALargeScreenIsScaledDownWithTheSizingValues()
    {
        string output = Run.Prepared(() => GameState.fScale = 3f, new string[0], "--screen", "2560x1440", "--seconds", "0.1");

        Assert.Contains("screen 1706x960", output);
        Assert.Equal(Screen.dpi / 0.0254f / 1.5f, GameState.DotsPerMeter, 2);
        Assert.Equal(2f, GameState.fScale, 3);
    }
}
