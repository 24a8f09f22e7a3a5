/*
 * Checks that ten seconds after start the menu shows zero coins and the engine upgrade priced at
 * 500.
 */
using Xunit;

public class HostTests : GameTest
{
    [Fact]
    public void TheSplashLeadsToTheMenuShowingItsTexts()
    {
        string shown = Run("wait 10", "show");
        Assert.StartsWith("scene: mainMenu\nCoins: 0\n", shown);
        Assert.Contains("Upgrade1Name: ENGINE\nUpgrade1Price: 500\n", shown);
    }
}
