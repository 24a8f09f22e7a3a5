/*
 * Drives the main menu's garage through the host. Tests swipe the Cars scroller and click buy,
 * upgrade, reset and info buttons, then check what GameData saved and what CoinsManager holds.
 * They also read the MenuController's panels, sprites and texts. Menu looks up the controller
 * afresh on each access, so it follows the current scene. Several tests click ResetCarButton
 * first, which adds coins and clears the current car's upgrades, so the balances below start from
 * a known amount.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The garage: choosing, buying, upgrading and resetting cars, and the upgrade info popups.</summary>
public class GarageTests : GameTest
{
    /// <summary>
    /// This is looked up on each access rather than cached, so it is still valid after a scene
    /// reload.
    /// </summary>
    static MenuController Menu => Get<MenuController>("MenuController");

    /// <summary>
    /// This reads only the Button's interactable flag, not whether its object is active.
    /// </summary>
    static bool Tappable(string name) => Get<Button>(name).interactable;

    [Fact]
    public void ChoosingACarSavesItAndShowsItsUpgradesOrItsPrice()
    {
        // At 7 seconds the first-start sweep is still running. A page reported during the sweep
        // must not change the saved car, which stays 0.
        Run("wait 7");
        // The engine's snap reports each page the first-start sweep passes.
        Menu.CarChanged(2);
        Assert.Equal(0, GameData.GetActualCarIndex());
        Run("wait 3");
        // Car 1 is unlocked and its third upgrade raised once, so its first level image is on, its
        // second is off, and the next level is priced at 1600.
        GameData.UnlockCar(1);
        GameData.IncreaseCarUpdateLevel(1, 2);
        Run("swipe Cars 1", "wait 2");
        MenuController m = Menu;
        Assert.Equal(1, GameData.GetActualCarIndex());
        Assert.Equal(new[] { "ENGINE", "SUSPENSION", "TURBO" }, new[] { Text("Upgrade1Name"), Text("Upgrade2Name"), Text("Upgrade3Name") });
        Assert.Equal(new[] { m.engineIconSprite, m.suspensionIconSprite, m.turboIconSprite }, new[] { m.upgrade1Icon.sprite, m.upgrade2Icon.sprite, m.upgrade3Icon.sprite });
        Assert.Equal(TextManager.suspensionInfoText, m.upgrade2InfoText.text);
        Assert.Equal(TextManager.turboInfoText, m.upgrade3InfoText.text);
        Assert.Equal(new[] { m.updateLevelOnSprite, m.updateLevelOffSprite }, new[] { m.upgrade3LevelImages[0].sprite, m.upgrade3LevelImages[1].sprite });
        Assert.Equal(m.updateLevelOffSprite, m.upgrade2LevelImages[0].sprite);
        Assert.Equal("1600", Text("Upgrade3Price"));

        // Car 2 is still locked, so the upgrade panel and map button are hidden and the buy panel
        // sits at -80. Its price of 12000 is more than the player has, so buying is disabled.
        Run("swipe Cars 2", "wait 2");
        Assert.Equal(2, GameData.GetActualCarIndex());
        Assert.False(Active("UpgradePanel") || Active("MapButton"));
        Assert.Equal(-80f, m.buyPanel_window.anchoredPosition.y);
        Assert.Equal("12000", Text("CarPrice"));
        Assert.False(Tappable("BuyButton"));
    }

    [Fact]
    public void BuyingACarPaysItsPriceUnlocksItAndSwapsToTheUpgradePanel()
    {
        ToMenu();
        // After the reset the player has 5000, and car 2's 12000 is refused with the coins kept.
        // Car 1 then costs exactly 5000, which leaves 0.
        Run("click ResetCarButton", "swipe Cars 2", "wait 2", "click BuyButton", "wait 1");
        Assert.False(GameData.IsCarUnlocked(2));
        Assert.Equal(5000, CoinsManager.playerCoins);

        Run("swipe Cars 1", "wait 2");
        Assert.True(Tappable("BuyButton"));
        Run("click BuyButton", "wait 1");
        Assert.True(GameData.IsCarUnlocked(1));
        Assert.Equal(0, CoinsManager.playerCoins);
        Assert.Equal("0", Text("Coins"));
        Assert.False(Active("BuyPanel"));
        Assert.True(Active("MapButton"));
        Assert.Equal("SUSPENSION", Text("Upgrade2Name"));
        Assert.Equal("800", Text("Upgrade2Price"));
    }

    [Fact]
    public void UpgradingPaysTheLevelBoughtLightsItAndRepricesUpToMax()
    {
        ToMenu();
        MenuController m = Menu;
        CarUIObject car = m.carUIObjects[0];
        // The first level costs 500 (5000 → 4500) and the next is priced 1000. During the drill
        // animation the car dips below -10 and its shadow shrinks.
        Run("click ResetCarButton", "click UpgradeButton1", "wait 0.1");
        Assert.Equal("4500", Text("Coins"));
        Assert.Equal("1000", Text("Upgrade1Price"));
        Assert.Equal(new[] { m.updateLevelOnSprite, m.updateLevelOffSprite }, new[] { m.upgrade1LevelImages[0].sprite, m.upgrade1LevelImages[1].sprite });
        Assert.True(m.menuMusicController.drillSound.isPlaying);
        Assert.True(car.carRT.anchoredPosition.y < -10f);
        Assert.True(car.shadow.transform.localScale.x < 1f);

        // The next clicks pay 1000 and then 2000 (4500 − 1000 − 2000 = 1500). The third click
        // finds the upgrade at its maximum of 3 and is refused, so the price shows MAX and the
        // button turns off.
        Run("wait 1", "click UpgradeButton1", "click UpgradeButton1", "click UpgradeButton1", "wait 1");
        Assert.Equal(1500, CoinsManager.playerCoins);
        Assert.Equal(3, GameData.GetCarUpgradeLevel(0, 0));
        Assert.Equal(m.updateLevelOnSprite, m.upgrade1LevelImages[2].sprite);
        Assert.Equal("MAX", Text("Upgrade1Price"));
        Assert.False(Active("Upgrade1Coin") || Tappable("UpgradeButton1"));
        Assert.Equal(0f, car.carRT.anchoredPosition.y);

        // The second upgrade costs 500 (1500 → 1000). Spending the last 1000 on it leaves 0, so
        // the third upgrade's click is refused and its level stays 0.
        Run("click UpgradeButton2", "wait 1");
        Assert.Equal("1000", Text("Upgrade2Price"));
        Assert.True(Tappable("UpgradeButton2") && Tappable("UpgradeButton3"));
        Run("click UpgradeButton2", "wait 1", "click UpgradeButton3", "wait 1");
        Assert.False(Tappable("UpgradeButton2") || Tappable("UpgradeButton3"));
        Assert.Equal(0, CoinsManager.playerCoins);
        Assert.Equal(0, GameData.GetCarUpgradeLevel(0, 2));
    }

    [Fact]
    public void InfoButtonsToggleTheirPopupsAndAChangeClosesThem()
    {
        ToMenu();
        // The second click lands while the popup is still opening and is ignored, so the popup
        // ends fully open at scale 1.
        Run("click InfoButton1", "click InfoButton1", "wait 1");
        Assert.True(Active("Upgrade1Info"));
        Assert.Equal(1f, GameObject.Find("Upgrade1Info").transform.localScale.x);
        // The click made 0.1 seconds into the closing animation does not reopen the popup.
        Run("click InfoButton1", "wait 0.1", "click InfoButton1", "wait 1");
        Assert.False(Active("Upgrade1Info"));

        // Changing the car, or going to the map and back, closes any open info popup, while the
        // upgrade panel still returns.
        Run("click InfoButton2", "wait 1", "swipe Cars 1", "wait 2", "swipe Cars 0", "wait 2");
        Assert.False(Active("Upgrade2Info"));
        Run("click InfoButton3", "wait 1", "click MapButton", "wait 1", "click MapBackButton", "wait 1");
        Assert.True(Active("UpgradePanel"));
        Assert.False(Active("Upgrade3Info"));
    }

    [Fact]
    public void ResetCarAddsCoinsAndClearsOnlyTheCurrentCarsUpgrades()
    {
        ToMenu();
        // Car 1 gets an upgrade first, to show that the reset clears only the car that is
        // selected, car 0.
        GameData.IncreaseCarUpdateLevel(1, 0);
        Run("click ResetCarButton", "click UpgradeButton2", "wait 1", "click UpgradeButton2", "wait 1", "click UpgradeButton2", "wait 1");
        Assert.Equal("MAX", Text("Upgrade2Price"));
        Run("click ResetCarButton", "wait 1");
        Assert.Equal("6500", Text("Coins"));
        Assert.Equal(0, GameData.GetCarUpgradeLevel(0, 1));
        Assert.Equal(1, GameData.GetCarUpgradeLevel(1, 0));
        Assert.Equal("500", Text("Upgrade2Price"));
        Assert.True(Active("Upgrade2Coin") && Tappable("UpgradeButton2"));
        Assert.Equal(Menu.updateLevelOffSprite, Menu.upgrade2LevelImages[0].sprite);
    }

    [Fact]
    public void BoughtUpgradeLevelsAreAppliedToTheCarInTheLevel()
    {
        // The levels array is indexed car by upgrade, so car 0 gets upgrade levels 1, 2, 3 and car
        // 1 gets 0, 1, 2.
        int[,] levels = { { 1, 2, 3 }, { 0, 1, 2 } };
        for (int c = 0; c < 2; c++)
            for (int u = 0; u < 3; u++)
                for (int l = 0; l < levels[c, u]; l++)
                    GameData.IncreaseCarUpdateLevel(c, u);

        CarController car = ToLevel(0, 0).carController;
        // updateData is indexed by upgrade, then row by level. For car 0, engine level 1 gives
        // maxSpeed from d[0][1,1], level 2 gives fuel from d[1][0,2], and level 3 gives rear-wheel
        // friction from d[2][0,3].
        float[][,] d = GameData.GetCarUpdate(0).updateData;
        Assert.Equal(d[0][1, 1], car.maxSpeed);
        Assert.Equal(d[1][0, 2], car.maxFuel);
        Assert.Equal(d[1][0, 2], car.fuelAmount);
        Assert.Equal(d[2][0, 3], car.wheelRigidbodies[1].sharedMaterial.friction);

        car = ToLevel(0, 1).carController;
        d = GameData.GetCarUpdate(1).updateData;
        Assert.Equal(d[0][1, 0], car.maxSpeed);
        WheelJoint2D joint = car.wheelJoints[1];
        // Car 1's suspension at level 1 reads column 1 of rows 0 to 2: damping ratio, frequency
        // and anchor height.
        Assert.Equal(new[] { d[1][0, 1], d[1][1, 1], d[1][2, 1] }, new[] { joint.suspension.dampingRatio, joint.suspension.frequency, joint.anchor.y });
        Assert.Equal(d[2][0, 2], car.maxTurbo);
    }
}
