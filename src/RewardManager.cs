/*
 * Runs a seven-day daily login reward track. Each enable credits one more day when at least a day
 * has passed since the stored play date, unlocks one slot per credited day, and builds or
 * refreshes the reward tiles. Collecting pays every unlocked, uncollected slot at once, and once
 * all seven are collected the counter and both flag arrays reset so the cycle restarts. Progress
 * persists in PlayerPrefs under "daysPlayed", "playDate", "unlockedRewards" and
 * "collectedRewards", and each check reschedules a local notification for the next reachable
 * reward.
 */
using System;
using System.Globalization;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;

public class RewardManager : MonoBehaviour
{
    private const float OneDayInSeconds = 86400f;

    /// <summary>
    /// Slot i pays rewardPrizes[i], so day 1 pays 300 and day 7 pays 3000. This array and
    /// rewardCoinSprites are indexed up to rewardsCount - 1.
    /// </summary>
    private readonly int[] rewardPrizes = {300, 500, 800, 1200, 1700, 2300, 3000};
    public RewardUIObject[] rewardUIObjects;
    [Space(5)] public Sprite unlockedRewardBgSprite;
    public Sprite rewardBgSprite;
    public Sprite[] rewardCoinSprites;
    [Space(5)] public GameObject rewardUIObjectPrefab;
    public GameObject rewardsHolder;

    [Space(5)] public Button collectButton;

    [Space(5)] public MenuController menuUIController;

    private int rewardsCount;
    private int daysPlayed;

    private bool[] unlockedRewards = new bool[7];
    private bool[] collectedRewards = new bool[7];

    public void Awake()
    {
        // Taken from the default seven-slot array before LoadData can replace it with saved
        // arrays.
        rewardsCount = collectedRewards.Length;
        rewardUIObjects = new RewardUIObject[unlockedRewards.Length];
        LoadData();
    }

    public void OnEnable()
    {
        SetRewards();
        if (IsRewardAvailable()) menuUIController.StartRewardBtnAnimation();
    }

    private void SaveUnlockedRewards()
    {
        PlayerPrefsX.SetBoolArray("unlockedRewards", unlockedRewards);
    }

    private void SaveCollectedRewards()
    {
        PlayerPrefsX.SetBoolArray("collectedRewards", collectedRewards);
    }

    private void LoadData()
    {
        if (PlayerPrefs.HasKey("collectedRewards"))
            collectedRewards = PlayerPrefsX.GetBoolArray("collectedRewards");
        if (PlayerPrefs.HasKey("unlockedRewards")) unlockedRewards = PlayerPrefsX.GetBoolArray("unlockedRewards");
    }

    private void SetRewards()
    {
        collectButton.interactable = false;

        CheckReward();

        // With daysPlayed at 3, slots 0, 1 and 2 become unlocked. Slots are never re-locked here;
        // only ResetRewards clears them.
        for (var i = 0; i < unlockedRewards.Length; i++)
            if (i + 1 <= daysPlayed)
                unlockedRewards[i] = true;

        SaveUnlockedRewards();

        for (var i = 0; i < rewardsCount; i++)
        {
            // Tiles are instantiated once, on the first enable, and reused on later enables.
            if (rewardUIObjects[i] == null)
            {
                var rewardUiObject = Instantiate(rewardUIObjectPrefab, rewardsHolder.transform);
                var reward = rewardUiObject.GetComponent<RewardUIObject>();
                rewardUIObjects[i] = reward;
            }

            rewardUIObjects[i].SetReward(collectedRewards[i], rewardPrizes[i], i + 1);
            rewardUIObjects[i].SetCoinsSprite(rewardCoinSprites[i]);
            // Any unlocked, unpaid slot gets the highlighted background and enables the collect
            // button.
            if (unlockedRewards[i] && !collectedRewards[i])
            {
                rewardUIObjects[i].SetBgImg(unlockedRewardBgSprite);
                collectButton.interactable = true;
            }
            else if (collectedRewards[i] || !unlockedRewards[i])
            {
                rewardUIObjects[i].SetBgImg(rewardBgSprite);
            }
        }
    }

    private void CheckReward()
    {
        daysPlayed = PlayerPrefs.GetInt("daysPlayed", 0);

        // A missing play date defaults to one day ago, so the first launch credits day 1 and
        // unlocks slot 0.
        var stringData = PlayerPrefs.GetString("playDate",
            DateTime.Now.AddDays(-1).ToString("MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture));

        var oldDate = DateTime.ParseExact(stringData, "MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture);
        var newDate = DateTime.Now;
        var difference = newDate.Subtract(oldDate);

        // Runs before playDate is updated, so it measures from the previous date. If more than a
        // day has passed, the delay goes negative and falls back to a full day.
        SetRewardNotification();

        // playDate only moves when a day is credited, so the next day counts from the last credit,
        // not the last launch. Once seven days are counted, no further days are credited until
        // everything is collected.
        if (difference.Days >= 1 && daysPlayed < rewardsCount)
        {
            PlayerPrefs.SetString("playDate", newDate.ToString("MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture));
            daysPlayed++;
            PlayerPrefs.SetInt("daysPlayed", daysPlayed);
        }
    }

    private void ResetRewards()
    {
        collectedRewards = new bool[7];
        unlockedRewards = new bool[7];
        SaveCollectedRewards();
        SaveUnlockedRewards();
    }

    public void CollectReward()
    {
        collectButton.interactable = false;

        // Pays every pending slot in one call, so skipping a collection on some days loses
        // nothing.
        for (var i = 0; i < unlockedRewards.Length; i++)
            if (!collectedRewards[i] && unlockedRewards[i])
            {
                CoinsManager.AddMoney(rewardPrizes[i]);
                rewardUIObjects[i].PlayCollectAnimation();
                collectedRewards[i] = true;
            }

        SaveCollectedRewards();
        var collectedRewardsNum = collectedRewards.Where(c => c).Count();

        // daysPlayed returns to 0 but playDate is kept, so the next cycle's day 1 arrives a day
        // after the last credit.
        if (collectedRewardsNum == collectedRewards.Length)
        {
            daysPlayed = 0;
            PlayerPrefs.SetInt("daysPlayed", daysPlayed);
            ResetRewards();
        }

        // The button animation keeps playing while any reward is still pending.
        if (!IsRewardAvailable()) menuUIController.StopRewardBtnAnimation();

        menuUIController.UpdateCoinsText();
        menuUIController.SetBottomPanels();
    }


    public bool IsRewardAvailable()
    {
        var isAvailable = false;
        for (var i = 0; i < unlockedRewards.Length; i++)
            if (!collectedRewards[i] && unlockedRewards[i])
            {
                isAvailable = true;
                break;
            }

        return isAvailable;
    }

    public static void SetRewardNotification()
    {
        // Id 1 is cancelled first so at most one reward notification stays scheduled; with
        // notifications disabled it is only cancelled.
        NotificationManager.Cancel(1);

        if (!GameData.IsNotificationsEnabled()) return;

        var stringData = PlayerPrefs.GetString("playDate",
            DateTime.Now.AddDays(-1).ToString("MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture));

        var oldDate = DateTime.ParseExact(stringData, "MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture);
        var newDate = DateTime.Now;
        var difference = newDate.Subtract(oldDate);

        print("old: " + oldDate.ToString("MM/dd/yy H:mm:ss")
              + "\nnew: " + DateTime.Now.ToString("MM/dd/yy H:mm:ss")
              + "\ndif: " + difference);
        // Delay is one day minus the time since the play date. A play date 10 hours ago gives
        // 86400 - 36000 = 50400 s, which is 14 hours.
        var delayTime = (float) -difference.TotalSeconds + OneDayInSeconds;
        if (delayTime < 0) delayTime = OneDayInSeconds;
        print("hours to reward: " + delayTime / 60f / 60f);

        var notificationParams = new NotificationParams
        {
            Id = 1,
            Delay = TimeSpan.FromSeconds(delayTime),
            Title = TextManager.dailyBonusNotificationText,
            Message = TextManager.dontMissTheChanceText,
            Ticker = string.Empty,
            Sound = false,
            Vibrate = true,
            Light = true,
            SmallIcon = NotificationIcon.Bell,
            SmallIconColor = new Color(0, 0.5f, 0.5f),
            LargeIcon = "app_icon"
        };

        NotificationManager.SendCustom(notificationParams);
    }
}
