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
    }

    [Fact]
    public void ALargeScreenIsScaledDownWithTheSizingValues()
    {
        Run.Fresh();
        GameState.DotsPerMeter = 300f;
        GameState.DotsPerMeterSecondary = 150f;
        GameState.fScale = 3f;
        System.IO.StringWriter output = new System.IO.StringWriter();

        global::Host.Run(new[] { "--screen", "2560x1440", "--seconds", "0.1" }, output);

        Assert.Contains("screen 1706x960", output.ToString());
        Assert.Equal(1706, Screen.width);
        Assert.Equal(200f, GameState.DotsPerMeter, 3);
        Assert.Equal(100f, GameState.DotsPerMeterSecondary, 3);
        Assert.Equal(2f, GameState.fScale, 3);
    }
}
