/*
 * Plays a level to each of its endings, and through its pause window, via the host. "hit A B"
 * commands report a contact between two named objects, such as the Finish with the car clone, or
 * the Driver with Ground or Rocks. Waits then let the timed windows slide in before positions,
 * sprites, sounds and saved progress are read. Collect marks stars by setting nextStarID before
 * each AddCollectedStar call. Scene, Y, Star and Sound look up objects in the current scene, so
 * they are read after the wait that loads it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A level's ends and windows: finish and result screen, crash, pause, restart, garage, next, exit.</summary>
public class LevelEndTests : GameTest
{
    /// <summary>
    /// Each index is stored in nextStarID before AddCollectedStar, which pairs the two calls. The
    /// same level is returned so the call can wrap ToLevel.
    /// </summary>
    static LevelController Collect(LevelController level, params int[] stars)
    {
        foreach (int i in stars)
        {
            level.nextStarID = i;
            level.AddCollectedStar();
        }
        return level;
    }

    static string Star(int n) => Get<Image>("ResultStar" + n).sprite.name;

    static float Y(string window) => Get<RectTransform>(window).anchoredPosition.y;

    static AudioSource Sound(string name) => Get<AudioSource>(name);

    static string Scene() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    [Fact]
    public void FinishBringsInTheResultScreenWithItsStarsAndCoinsAndUnlocksTheNextLevel()
    {
        LevelController level = Collect(ToLevel(), 1, 2);
        CoinsManager.levelCoins = 450;
        CoinsManager.levelTrickBonusCoins = 50;
        Run("press GasPedal");
        level.carController.wheelRigidbodies[0].angularVelocity = 900f;
        // After the finish, the engine pitch falls back to 1 even though the gas is held and the
        // wheel spins. The result window is still absent at 3.8 seconds and in place at -80 four
        // seconds later.
        Run("hit Finish Car1(Clone)", "wait 3.8");
        Assert.Equal(1f, Sound("EngineSound").pitch);
        Assert.False(Active("ResultWindow"));
        Run("wait 4.2");
        Assert.Equal(-80f, Y("ResultWindow"), 1);
        Assert.Equal("LEVEL 1", Text("ResultLevelText"));
        // Stars 1 and 2 are the second and third result stars. Collected stars settle at scale 1.1
        // and the empty one at 0.95.
        Assert.Equal(new[] { "DefaultStar", "CollectedStar", "CollectedStar" }, new[] { Star(1), Star(2), Star(3) });
        Assert.Equal(1.1f, Get<Transform>("ResultStar3").localScale.x, 2);
        Assert.Equal(0.95f, Get<Transform>("ResultStar1").localScale.x, 2);
        // The total is 450 + 50 = 500, which is also paid to the player. The finish unlocks level
        // index 1.
        Assert.Equal(new[] { "450", "50", "500" }, new[] { Text("ResultCoinsValue"), Text("ResultTrickBonusValue"), Text("ResultTotalValue") });
        Assert.Equal(500, CoinsManager.playerCoins);
        Assert.Equal(new[] { false, true, true }, GameData.GetCollectedStars(0));
        Assert.True(GameData.IsLevelUnlocked(1));
        Assert.True(Active("ResultGarageIcon"));
        Assert.True(Get<Button>("NextButton").interactable);
    }

    [Fact]
    public void StarSoundsPlayAsTheirStarsPop()
    {
        // Stars 0 and 2 are collected. Star1Sound plays by 0.45 seconds, and Star2Sound plays only
        // as ResultStar3 pops just after 0.95 seconds. With two stars, Star3Sound stays silent.
        Collect(ToLevel(), 0, 2).CallResultScreen();
        Run("wait 0.45");
        Assert.True(Sound("Star1Sound").isPlaying);
        Run("wait 0.5");
        Assert.False(Sound("Star2Sound").isPlaying);
        Assert.Equal(1f, Get<Transform>("ResultStar3").localScale.x);
        Run("wait 0.1");
        Assert.True(Sound("Star2Sound").isPlaying);
        Assert.True(Get<Transform>("ResultStar3").localScale.x > 1f);
        Assert.False(Sound("Star3Sound").isPlaying);
    }

    [Fact]
    public void GroundHittingTheDriverMakesARagdollAndLosesTheLevel()
    {
        ToLevel();
        CoinsManager.levelCoins = 30;
        // After these contacts the driver is a ragdoll, with every bone simulated, the spring rig
        // off and the IK object gone, but the level is not lost. A finish hit in this state brings
        // no result window.
        Run("hit Driver Car1(Clone)", "wait 1", "hit Driver Rocks", "hit Finish Car1(Clone)", "wait 2.9");
        Assert.All(Get<Driver>("Driver").bonesRigidBodies, b => Assert.True(b.simulated));
        Assert.False(Get<UnityChan.SpringManager>("DriverRig").enabled);
        Assert.False(Active("DriverIK"));
        Assert.False(Active("LostWindow"));
        // Only the driver touching Ground loses the level. The lost window pays the 30 coins once,
        // and a later finish hit neither shows a result nor pays again.
        Run("hit Driver Ground", "wait 2");
        Assert.Equal(0f, Y("LostWindow"), 1);
        Assert.Equal("30", Text("LostTotalValue"));
        Assert.Equal(0f, Sound("EngineSound").volume);
        Run("hit Finish Car1(Clone)", "wait 4.5");
        Assert.False(Active("ResultWindow"));
        Assert.Equal(30, CoinsManager.playerCoins);
    }

    [Fact]
    public void RunningOutOfFuelLeavesTheDriverSitting()
    {
        LevelController level = ToLevel();
        Run("press GasPedal");
        // With no fuel, the level is lost and a later Rocks contact leaves the driver seated, with
        // bones unsimulated and IK kept.
        level.carController.fuelAmount = 0f;
        Run("wait 0.1", "hit Driver Rocks", "wait 1");
        Assert.True(LevelController.isGameLost);
        Assert.False(Get<Driver>("Driver").bonesRigidBodies[0].simulated);
        Assert.True(Active("DriverIK"));
    }

    [Fact]
    public void PauseStopsTimeAndBringsInThePauseWindowUntilResumed()
    {
        ToLevel();
        // Pausing sets timeScale to 0, brings the window to y 0 and fades the Fader to 0.85 alpha.
        Run("click PauseButton", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, Y("PauseWindow"), 1);
        Assert.Equal(0.85f, Get<Image>("Fader").color.a, 2);
        Run("click PauseSoundsButton", "click PauseMusicButton");
        Assert.False(Sound("EngineSound").isPlaying);
        Assert.False(Sound("BackgroundMusic").isPlaying);
        Assert.True(Active("PauseSoundsOffIcon") && Active("PauseMusicOffIcon"));
        // Sounds are switched back on before resuming, so the engine plays again once the
        // one-second fade out ends. Escape opens the pause window too.
        Run("click PauseSoundsButton", "click ResumeButton", "wait 0.3");
        Assert.True(Get<Image>("Fader").color.a < 0.5f);
        Run("wait 0.7");
        Assert.True(Sound("EngineSound").isPlaying);
        Assert.False(Active("PauseWindow") || Active("Fader"));
        Assert.Equal(1f, Time.timeScale);
        Run("key Escape", "wait 1");
        Assert.Equal(0f, Y("PauseWindow"), 1);
    }

    [Fact]
    public void PauseHoldsRunningTweensAndIsRefusedOnceTheLevelHasEnded()
    {
        LevelController level = ToLevel();
        level.levelUIController.ShowText("FLIP", 1f);
        // A 1-second text shown 0.1 seconds before pausing is still up after 3 paused seconds,
        // because its tween is held, and it goes once play resumes.
        Run("wait 0.1", "key Escape", "wait 3");
        Assert.True(Active("TrickText1"));
        Run("click ResumeButton", "wait 2");
        Assert.False(Active("TrickText1"));

        // After the finish, the pause button, Escape and an application pause are all refused, and
        // time keeps running.
        Run("hit Finish Car1(Clone)", "click PauseButton", "key Escape", "wait 1");
        Assert.False(Active("PauseWindow"));
        EngineLoop.Broadcast("OnApplicationPause", true);
        Assert.False(Active("PauseWindow"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheAppBeingPausedSnapsThePauseWindowInAndResumeStillWorks()
    {
        ToLevel().levelUIController.ShowText("FLIP", 1f);
        // An application pause with false does nothing. With true, the pause window is placed at
        // once, with no slide, and time stops.
        EngineLoop.Broadcast("OnApplicationPause", false);
        Run("wait 0.1");
        Assert.False(Active("PauseWindow"));
        Assert.True(Active("TrickText1"));
        EngineLoop.Broadcast("OnApplicationPause", true);
        Assert.Equal(0f, Y("PauseWindow"));
        Assert.Equal(0f, Time.timeScale);
        Run("click ResumeButton", "wait 1");
        Assert.False(Active("PauseWindow"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RestartGarageAndNextLoadTheirScenesOnceTheTransitionHasFadedIn()
    {
        LevelController level = ToLevel(3);
        // Restart waits for the transition to fade in. At 0.3 seconds the old LevelController is
        // still there; by 0.6 seconds a new one has replaced it.
        Run("click PauseButton", "wait 0.5", "click PauseRestartButton", "wait 0.3");
        Assert.Same(level, Get<LevelController>("LevelController"));
        Run("wait 0.3");
        Assert.NotSame(level, Get<LevelController>("LevelController"));
        Assert.Equal(1f, Time.timeScale);

        // Starting at index 3 (Level4), a loss, restart, finish and Next lead to Level5. The
        // garage from pause then saves that level, index 4, as the actual level.
        Run("hit Driver Ground", "wait 4", "click LostRestartButton", "wait 1", "hit Finish Car1(Clone)", "wait 5", "click NextButton", "wait 2");
        Assert.Equal("Level5", Scene());

        Run("click PauseButton", "wait 0.5", "click PauseGarageButton", "wait 1");
        Assert.Equal("mainMenu", Scene());
        Assert.Equal(4, GameData.GetActualLevel());
    }

    [Fact]
    public void GarageFromTheResultScreenMovesTheLevelOnUpToTheLast()
    {
        ToLevel(13);
        // The garage from the result screen moves the actual level on by one, from 13 to 14.
        Run("hit Finish Car1(Clone)", "wait 5", "click ResultGarageButton", "wait 1");
        Assert.Equal(14, GameData.GetActualLevel());

        // Index 14 is the last level: there is no Next, no garage icon and no unlock of 15, and
        // the actual level stays 14.
        ToLevel(14);
        Run("hit Finish Car1(Clone)", "wait 5");
        Assert.False(Get<Button>("NextButton").interactable);
        Assert.False(Active("ResultGarageIcon"));
        Assert.False(GameData.IsLevelUnlocked(15));
        Run("click ResultGarageButton", "wait 1");
        Assert.Equal(14, GameData.GetActualLevel());

        ToLevel();
        // The garage after a loss keeps the actual level where it was.
        Run("hit Driver Ground", "wait 4", "click LostGarageButton", "wait 1");
        Assert.Equal(0, GameData.GetActualLevel());
    }

    [Fact]
    public void ExitQuitsTheGame()
    {
        bool quit = false;
        System.Action onQuit = () => quit = true;
        // The handler is removed right after the exit click, so it does not stay attached to the
        // static quitting event for later tests.
        Application.quitting += onQuit;
        ToLevel();
        Run("click PauseButton", "wait 0.5", "click ExitButton");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }
}
