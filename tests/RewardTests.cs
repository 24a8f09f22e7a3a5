/*
 * Drives the main menu through text commands given to Run, rewinds the stored "playDate"
 * preference with Ago and reloads the menu with Reenter, then checks the coins, the
 * seven-character "unlockedRewards" and "collectedRewards" strings, the reward cards and the
 * pending reminder. Each rewind must come before its Reenter, since the assertions expect the
 * reloaded menu to pick up the new date.
 */
using System;
using System.Globalization;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The daily reward: unlocking by the stored play date, collecting, the cycle, the glare and the reminder.</summary>
public class RewardTests : GameTest
{
    /// <summary>
    /// Evaluated on every access, so it is looked up again after each Reenter instead of being held
    /// from an earlier scene.
    /// </summary>
    static RewardManager Rewards => Get<RewardManager>("Rewards");

    static string Stored(string key) => PlayerPrefs.GetString(key);

    static void Ago(double hours) =>
        PlayerPrefs.SetString("playDate", DateTime.Now.AddHours(-hours).ToString("MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture));

    static void Reenter()
    {
        SceneManager.LoadScene("mainMenu");
        // Lets time pass after the reload so the menu's start-up has run before anything is
        // asserted.
        Run("wait 1");
    }

    /// <summary>
    /// Measures from now to the due time of the notification at index 1; it goes negative once that
    /// time has passed.
    /// </summary>
    static double DueInHours() => (NotificationManager.Pending[1].DueTime - DateTime.Now).TotalHours;

    /// <summary>
    /// Polls for 246 steps of 0.016 seconds, about 3.9 seconds, counting each step where the glare
    /// sat at x = -100 before the wait and had left it after, that is each sweep that starts.
    /// </summary>
    static int GlareSweeps()
    {
        RectTransform glare = Get<MenuController>("MenuController").reward_ButtonGlare;
        int sweeps = 0;
        for (int i = 0; i < 246; i++)
        {
            float x = glare.anchoredPosition.x;
            Run("wait 0.016");
            if (x == -100 && glare.anchoredPosition.x != -100) sweeps++;
        }
        return sweeps;
    }

    [Fact]
    public void TheFirstDaysRewardIsCollectedOnceFromTheRewardWindow()
    {
        ToMenu();
        string shown = Run("click RewardButton", "wait 2", "show");
        // The shown text is one "name: value" line per element, so prizes are read in card order,
        // 300 for day 1 and 500 for day 2.
        Assert.Contains("DailyBonusText: DAILY BONUS\nDay: DAY 1\nPrize: 300\nDay: DAY 2\nPrize: 500\n", shown);
        Assert.Contains("Day: DAY 7\nPrize: 3000\nCollectLabel: COLLECT\n", shown);
        RewardUIObject[] cards = Rewards.rewardUIObjects;
        Assert.Equal(0f, cards[6].transform.localEulerAngles.y, 1);
        Assert.Equal(400f, Get<MenuController>("MenuController").reward_headerBg.anchoredPosition.y, 1);
        Assert.Equal("UnlockedRewardBg", cards[0].bgImage.sprite.name);
        Assert.Equal("RewardBg", cards[1].bgImage.sprite.name);

        // The second click adds nothing: the coins stay at the day 1 prize of 300.
        Run("click CollectButton", "wait 1", "click CollectButton", "wait 1");
        Assert.Equal("300", Text("Coins"));
        Assert.Equal(Vector3.one, cards[0].collectedMark.transform.localScale);
        Assert.True(cards[0].collectedMark.activeSelf);
        Assert.False(cards[1].collectedMark.activeSelf);
        Assert.False(Active("RewardGlare"));

        Run("key Escape", "wait 1");
        Assert.False(Active("RewardWindow"));
        Assert.Equal(90f, cards[0].transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void OnlyAFullDaySinceThePlayDateUnlocksTheNextRewardAndAWeekAwayOnlyOne()
    {
        ToMenu();
        Run("click RewardButton", "wait 2", "click CollectButton", "wait 1");
        // At 23 hours nothing unlocks; only the first character of "unlockedRewards" is set.
        Ago(23);
        Reenter();
        Assert.False(Rewards.collectButton.interactable);
        Assert.False(Active("RewardGlare"));
        Assert.True(Rewards.rewardUIObjects[0].collectedMark.activeSelf);
        Assert.Equal("1000000", Stored("unlockedRewards"));

        // At 25 hours day 2 unlocks and the glare sweeps twice within the polling window.
        Ago(25);
        Reenter();
        Assert.True(Rewards.collectButton.interactable);
        Assert.Equal(2, GlareSweeps());
        Assert.Equal("1100000", Stored("unlockedRewards"));
        Assert.Equal("UnlockedRewardBg", Rewards.rewardUIObjects[1].bgImage.sprite.name);

        // A week away unlocks only one more day, counts it as played and moves playDate to now.
        Ago(24 * 7);
        Reenter();
        Assert.Equal("1110000", Stored("unlockedRewards"));
        Assert.Equal(3, PlayerPrefs.GetInt("daysPlayed"));
        Assert.Equal(0, DateTime.Now.Subtract(DateTime.ParseExact(Stored("playDate"), "MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture)).Days);
    }

    [Fact]
    public void CollectPaysEveryWaitingRewardAtOnceAndAfterTheSeventhStartsOver()
    {
        ToMenu();
        // Two days pass uncollected with zero coins, so the first upgrade button starts out
        // disabled.
        for (int d = 0; d < 2; d++) { Ago(25); Reenter(); }
        Assert.False(Get<MenuController>("MenuController").upgradeButtons[0].interactable);
        Run("click RewardButton", "wait 2", "click CollectButton", "wait 1");
        // 1600 is the sum of the first three prizes, all collected by one click.
        Assert.Equal("1600", Text("Coins"));
        Assert.Equal("1110000", Stored("collectedRewards"));
        Assert.True(Rewards.rewardUIObjects[2].collectedMark.activeSelf);
        Assert.False(Rewards.collectButton.interactable);
        Assert.True(Get<MenuController>("MenuController").upgradeButtons[0].interactable);

        // Days 4 to 7 bring the total to 9800; collecting the seventh clears "collectedRewards"
        // but keeps playDate.
        for (int d = 0; d < 4; d++) { Ago(25); Reenter(); }
        string playDate = Stored("playDate");
        Run("click RewardButton", "wait 2", "click CollectButton", "wait 1");
        Assert.Equal("9800", Text("Coins"));
        Assert.Equal("0000000", Stored("collectedRewards"));
        Assert.Equal(playDate, Stored("playDate"));

        Reenter();
        Assert.False(Rewards.collectButton.interactable);
        Assert.False(Rewards.rewardUIObjects[0].collectedMark.activeSelf);
        Ago(25);
        Reenter();
        Assert.Equal("1000000", Stored("unlockedRewards"));
        Assert.True(Rewards.collectButton.interactable);
    }

    [Fact]
    public void TheReminderIsDueADayAfterThePlayDateInTheLanguageAndNoneWhileSwitchedOff()
    {
        ToMenu();
        // The reminder is due a day after the play date, so rewinding 10 hours leaves 14.
        Assert.Equal(24, DueInHours(), 1);
        Assert.Equal("YOUR DAILY BONUS IS READY!", NotificationManager.Pending[1].Title);
        Ago(10);
        Reenter();
        Assert.Equal(14, DueInHours(), 1);

        // Switching reminders off clears the queue and a reload does not refill it; switching on
        // schedules it again.
        Run("click SettingsButton", "wait 1", "click NotificationSwitch", "wait 1");
        Assert.Empty(NotificationManager.Pending);
        Reenter();
        Assert.Empty(NotificationManager.Pending);
        Run("click SettingsButton", "wait 1", "click NotificationSwitch", "wait 1");
        Assert.Equal(14, DueInHours(), 1);

        SetLanguage("de-DE");
        TextManager.InitLanguage();
        // After 30 hours a new day counts, playDate moves to now and the reminder is again a full
        // day away.
        Ago(30);
        Reenter();
        Assert.Equal(24, DueInHours(), 1);
        Assert.Equal("VERPASSE NICHT DIE CHANCE, IHN ABZUHOLEN.", NotificationManager.Pending[1].Message);
    }
}
