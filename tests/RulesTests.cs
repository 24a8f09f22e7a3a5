/*
 * Calls the game's data classes directly instead of clicking through menus, checking upgrade caps,
 * affordability, coin balances, per-level stars, settings carried into a level and the loaded
 * texts. Each test assumes it starts with no coins and no upgrades.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules the game's own data classes hold: upgrades, prices, purchases, stars, settings, coins, texts.</summary>
public class RulesTests : GameTest
{
    [Fact]
    public void UpgradesRiseToTheTopLevelEachPricedForTheLevelBought()
    {
        int first = GameData.GetUpgradePrice(0, 1);
        // The price for level 2 is higher than for level 1.
        GameData.IncreaseCarUpdateLevel(0, 1);
        Assert.Equal(1, GameData.GetCarUpgradeLevel(0, 1));
        Assert.True(GameData.GetUpgradePrice(0, 1) > first);
        // The third raise reaches level 3, the top; the fourth changes nothing.
        GameData.IncreaseCarUpdateLevel(0, 1);
        GameData.IncreaseCarUpdateLevel(0, 1);
        Assert.False(GameData.CanUpgrade(0, 1));
        GameData.IncreaseCarUpdateLevel(0, 1);
        Assert.Equal(3, GameData.GetCarUpgradeLevel(0, 1));
        // Upgrades of one car are counted per slot, so slot 0 stays at zero.
        Assert.Equal(0, GameData.GetCarUpgradeLevel(0, 0));
        GameData.ResetCarUpgrade(0);
        Assert.True(GameData.CanUpgrade(0, 1));
    }

    [Fact]
    public void SomethingCanBeBoughtOnlyWhenTheCoinsCoverIt()
    {
        int price = GameData.GetUpgradePrice(0, 0);
        Assert.False(GameData.CanBuyCarOrUpgrade());
        // One coin short is not enough; the exact price is.
        CoinsManager.AddMoney(price - 1);
        Assert.False(GameData.CanBuyCarOrUpgrade());
        CoinsManager.AddMoney(1);
        Assert.True(GameData.CanBuyCarOrUpgrade());
        // Raising the upgrades takes no coins here: after car 1 is bought the balance is back to
        // the first price.
        for (int i = 0; i < 3; i++)
            while (GameData.CanUpgrade(0, i))
                GameData.IncreaseCarUpdateLevel(0, i);
        Assert.False(GameData.CanBuyCarOrUpgrade());
        CoinsManager.AddMoney(GameData.GetCarPrice(1));
        Assert.True(GameData.CanBuyCarOrUpgrade());
        CoinsManager.Buy(GameData.GetCarPrice(1));
        Assert.Equal(price, CoinsManager.playerCoins);
    }

    [Fact]
    public void StarsAreMergedAndKeptPerLevel()
    {
        LevelController level = ToLevel(2);
        level.nextStarID = 1;
        // The star is saved even though the level is lost.
        level.AddCollectedStar();
        level.GameLost();
        Assert.Equal(new[] { false, true, false }, GameData.GetCollectedStars(2));

        level = ToLevel(2);
        level.nextStarID = 0;
        // A second run adds star 0 to the stored star 1 rather than replacing it, and level 1 is
        // untouched.
        level.AddCollectedStar();
        level.GameLost();
        Assert.Equal(new[] { true, true, false }, GameData.GetCollectedStars(2));
        Assert.Equal(new bool[3], GameData.GetCollectedStars(1));
    }

    [Fact]
    public void SettingsAndCoinsAreKeptAcrossScenes()
    {
        // Music, pedals and coins carry into the level; sounds, never switched, stay on.
        GameData.EnableMusic(false);
        GameData.ShowPedals(false);
        CoinsManager.AddMoney(700);
        ToLevel();
        Assert.False(GameData.IsMusicEnabled());
        Assert.True(GameData.IsSoundsEnabled());
        Assert.False(Active("GasPedal"));
        Assert.Equal(700, CoinsManager.playerCoins);
    }

    [Theory]
    [InlineData("de-DE", "MOTOR", "AN")]
    [InlineData("fr-FR", "MOTEUR", "ACTIVÉ")]
    [InlineData("ru-RU", "ENGINE", "ON")]
    public void TextsLoadInTheDevicesLanguageElseEnglish(string culture, string engine, string on)
    {
        SetLanguage(culture);
        TextManager.InitLanguage();
        Assert.Equal(engine, TextManager.engineText);
        Assert.Equal(on, TextManager.onText);
    }
}
