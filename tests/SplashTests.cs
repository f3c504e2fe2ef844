/*
 * Checks that the splash scene is still up at one second and shows the menu by 3.1.
 */
using Xunit;

public class SplashTests
{
    [Fact]
    public void SplashLoadsTheMenuAfterThreeSeconds()
    {
        Host.Load("Splash");
        Assert.StartsWith("scene: Splash", Host.Run("wait 1", "show"));
        Assert.StartsWith("scene: Menu", Host.Run("wait 2.1", "show"));
    }
}
