/*
 * Covers the app's start and the menu's own controls. These are the splash timing, the language
 * taken from the UI culture, the first-start car sweep against reopening on the saved car, and
 * saved settings shown on open. They also include the settings switches and Escape's close order
 * ending in the quit prompt. Pos, CarsOffset and Scene read the current layout and scene. Tests
 * that need another language call SetLanguage and then Host.Start again, because the constructor
 * already started the game in English.
 */
using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The splash, languages, the menu's opening, the settings window, the back key and quitting.</summary>
public class MenuTests : GameTest
{
    static Vector2 Pos(string name) => Get<RectTransform>(name).anchoredPosition;

    /// <summary>
    /// Car pages sit 800 apart, so the offset is -800 for car 1 and -1600 for car 2.
    /// </summary>
    static float CarsOffset => Get<RectTransform>("CarsContent").offsetMin.x;

    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void TheSplashFadesTheLogoInAndOutThenOpensTheMenuInTheDevicesLanguage()
    {
        SetLanguage("de-DE");
        Host.Start();
        // At 1.95 seconds the logo is still transparent at scale 0.8. It is fully shown at scale 1
        // by 3.55 seconds and about half faded at 5.55. The menu scene replaces the splash between
        // 5.95 and 6.05 seconds.
        Run("wait 1.95");
        Assert.Equal(0f, Get<Image>("Logo").color.a);
        Assert.Equal(0.8f, Get<Image>("Logo").transform.localScale.x, 3);
        Run("wait 1.6");
        Assert.Equal(1f, Get<Image>("Logo").color.a);
        Assert.Equal(1f, Get<Image>("Logo").transform.localScale.x, 3);
        Run("wait 2");
        Assert.InRange(Get<Image>("Logo").color.a, 0.4f, 0.6f);
        Run("wait 0.4");
        Assert.Equal("splash", Scene);
        Run("wait 0.1");
        Assert.Equal("mainMenu", Scene);
        string shown = Run("wait 3", "click SettingsButton", "wait 1", "show");
        Assert.Contains("Upgrade1Name: MOTOR\n", shown);
        Assert.Contains("SettingsHeader: EINSTELLUNGEN\n", shown);
        Assert.Contains("PedalsOn: AN\nPedalsOff: AUS\n", shown);
    }

    [Fact]
    public void ChangeLanguageReloadsEveryTextAndAnUnknownNameGivesEnglish()
    {
        ToMenu();
        var texts = new GameObject("Language").AddComponent<TextManager>();
        // ChangeLanguage updates TextManager's static texts, but menu labels change only after
        // LoadTexts. An unknown language name falls back to English.
        texts.ChangeLanguage("Italian");
        Assert.Equal("MOTORE", TextManager.engineText);
        Assert.Equal("ESCI", TextManager.quitText);
        Assert.Equal("CARBURANTE ESAURITO", TextManager.outOfFuelText);
        var menuTexts = Get<MenuTextController>("MenuController");
        menuTexts.LoadTexts();
        Assert.Equal("IMPOSTAZIONI", menuTexts.settingWindowHeaderText.text);
        texts.ChangeLanguage("Klingon");
        Assert.Equal("ENGINE", TextManager.engineText);
        Assert.Equal("OUT OF FUEL", TextManager.outOfFuelText);
        Assert.Equal("", LocalizationManager.i.GetText("NO_SUCH_KEY"));
    }

    [Fact]
    public void TheMenuOpensWithTheFirstStartsSweepAndLaterOnTheSavedCar()
    {
        GameData.UnlockCar(1);
        // Car 1 being unlocked widens the sweep, which starts at -2400 and ends at 0. The
        // firstStart key is saved and the transition removed only when the sweep is done, while
        // the upgrade panel rises from -800 to -80.
        Run("wait 6.5");
        Assert.Equal(-2400f, CarsOffset);
        Run("wait 1");
        Assert.InRange(CarsOffset, -2399f, -1f);
        Assert.True(Active("Transition"));
        Assert.False(PlayerPrefs.HasKey("firstStart"));
        Assert.Equal(-800f, Pos("UpgradePanel").y);
        Run("wait 2");
        Assert.Equal(0f, CarsOffset);
        Assert.True(PlayerPrefs.HasKey("firstStart"));
        Assert.False(Active("Transition"));
        Assert.Equal(-80f, Pos("UpgradePanel").y);
        Assert.Equal(40f, Pos("MapButton").y);

        Run("swipe Cars 1", "wait 1");
        GameController.PlayGame(0);
        Run("wait 1");
        // Coming back from a level, the scroller opens straight on the saved car 1 at -800, with
        // no sweep, and shows that car's upgrades.
        SceneController.LoadScene("mainMenu", SceneController.LoadingScene.GameToMenu);
        Run("wait 0.1");
        Assert.Equal(-800f, CarsOffset);
        Run("wait 2");
        Assert.Equal(-800f, CarsOffset);
        Assert.Equal(-80f, Pos("UpgradePanel").y);
        Assert.Equal("SUSPENSION", Text("Upgrade2Name"));
        Assert.Equal(40f, Pos("MapButton").y);
    }

    [Fact]
    public void ARestartOnALockedSavedCarShowsItsBuyPanelAndNoMapButton()
    {
        ToMenu();
        Run("swipe Cars 2", "wait 2");
        // Saving locked car 2 and restarting opens on its page at -1600, with the buy panel up and
        // no upgrade panel or map button.
        Host.Start();
        Run("wait 8");
        Assert.Equal(-1600f, CarsOffset);
        Assert.Equal(-80f, Pos("BuyPanel").y);
        Assert.False(Active("UpgradePanel"));
        Assert.False(Active("MapButton"));
    }

    [Fact]
    public void TheMenuOpensShowingTheSavedSettings()
    {
        // Every setting is saved off before the menu opens. The menu reflects them: music is
        // silent, no notification is pending, and both knobs sit at -25 with their switches dimmed
        // to 0.5 green.
        GameData.EnableMusic(false);
        GameData.EnableSounds(false);
        GameData.EnableNotifications(false);
        GameData.ShowPedals(false);
        CoinsManager.AddMoney(1234);
        ToMenu();
        Assert.Equal("1234", Text("Coins"));
        Assert.False(Get<MenuMusicController>("MenuMusic").backgroundMusic.isPlaying);
        Assert.Empty(NotificationManager.Pending);
        Run("click SettingsButton", "wait 1");
        Assert.True(Active("MusicOffIcon"));
        Assert.True(Active("SoundsOffIcon"));
        Assert.Equal(-25f, Pos("NotificationKnob").x);
        Assert.Equal(-25f, Pos("PedalsKnob").x);
        Assert.Equal(0.5f, Get<Image>("NotificationSwitch").color.g);
        Assert.Equal(0.5f, Get<Image>("PedalsSwitch").color.g);
    }

    [Fact]
    public void TheSettingsSwitchMusicSoundsNotificationsAndPedalsAndShowNameAndVersion()
    {
        ToMenu();
        var music = Get<MenuMusicController>("MenuMusic");
        Run("click SettingsButton", "wait 1");
        Assert.Equal(Vector2.zero, Pos("SettingsWindow"));
        Assert.Equal("Car Game", Text("GameName"));
        Assert.Equal("v. 1.0", Text("Version"));

        Run("click MusicButton");
        Assert.False(music.backgroundMusic.isPlaying);
        Assert.True(Active("MusicOffIcon"));
        Run("click MusicButton");
        Assert.True(music.backgroundMusic.isPlaying);
        Assert.False(Active("MusicOffIcon"));

        Run("click SoundsButton");
        Assert.True(Active("SoundsOffIcon"));
        music.clickSound.Stop();
        // The click that turns sounds back on does not itself play the click sound.
        Run("click SoundsButton");
        Assert.False(music.clickSound.isPlaying);
        Assert.True(GameData.IsSoundsEnabled());
        Assert.False(Active("SoundsOffIcon"));

        // One notification is pending while notifications are on. The switch clears it when turned
        // off and schedules it again when turned on, with the knob at -25 or 25 and green at 0.5
        // or 0.8.
        Assert.Single(NotificationManager.Pending);
        Run("click NotificationSwitch", "wait 0.5");
        Assert.Equal(-25f, Pos("NotificationKnob").x);
        Assert.Equal(0.5f, Get<Image>("NotificationSwitch").color.g);
        Assert.Empty(NotificationManager.Pending);
        Run("click NotificationSwitch", "wait 0.5");
        Assert.Equal(25f, Pos("NotificationKnob").x);
        Assert.Equal(0.8f, Get<Image>("NotificationSwitch").color.g);
        Assert.Single(NotificationManager.Pending);

        Run("click PedalsSwitch", "wait 0.5");
        Assert.Equal(-25f, Pos("PedalsKnob").x);
        Assert.False(GameData.IsPedalsEnabled());

        Run("click SettingsCloseButton", "wait 1");
        Assert.False(Active("SettingsWindow"));
    }

    [Fact]
    public void EscapeClosesTheOpenWindowsInOrderElseOpensTheQuitPromptWhoseYesQuits()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        ToMenu();
        // Escape closes the topmost window first: the reward window over settings, then the quit
        // prompt opened by Exit.
        Run("click SettingsButton", "wait 1", "click RewardButton", "wait 1", "key Escape", "wait 1");
        Assert.False(Active("RewardWindow"));
        Assert.True(Active("SettingsWindow"));
        Run("click ExitButton", "wait 1", "key Escape", "wait 1");
        Assert.False(Active("QuitWindow"));
        Assert.True(Active("SettingsWindow"));
        // After settings closes, the two quick Escapes leave the quit prompt open at the centre.
        Run("key Escape", "wait 1", "key Escape", "key Escape");
        Assert.False(Active("SettingsWindow"));
        Run("wait 1");
        Assert.Equal(Vector2.zero, Pos("QuitWindow"));
        Run("click QuitNoButton", "wait 1");
        Assert.False(Active("QuitWindow"));
        Application.quitting += onQuit;
        // The handler is removed in finally, so it comes off the static quitting event even if the
        // run throws.
        try
        {
            Run("key Escape", "wait 1", "click QuitYesButton");
        }
        finally
        {
            Application.quitting -= onQuit;
        }
        Assert.True(quit);
    }
}
