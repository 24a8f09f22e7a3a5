/*
 * Fixed tables (car prices, upgrade prices and each car's upgrade stats) sit beside methods that
 * build PlayerPrefs keys from a prefix and indices, such as "carUpgrade" + car + "_" + slot. A car
 * index selects the same position in carPrices, upgradePrices and carUpdateData, so the three must
 * stay the same length and order. A slot's upgrade level counts from 0 and is both the column read
 * from that slot's updateData rows and the column of upgradePrices that prices its next step.
 * CanBuyCarOrUpgrade combines these checks with CoinsManager's balance.
 */
using UnityEngine;

/// <summary>
/// The player's progress and settings: cars, upgrades, levels, stars and switches. Everything is
/// read from and written to PlayerPrefs on each call; only the fixed game data lives here.
/// </summary>
public static class GameData
{
    /// <summary>
    /// Levels run 0 to 3, matching the four columns of every updateData row and the three upgrade
    /// prices (0→1, 1→2, 2→3).
    /// </summary>
    private const int MAX_UPGRADE_LEVEL = 3;
    /// <summary>
    /// Level indices 0 to 14; GameController loads these as scenes "Level1" to "Level15".
    /// </summary>
    private const int NUMBER_OF_LEVELS = 15;

    /// <summary>
    /// Car 0 costs nothing and is also always unlocked; GetCarCount takes the number of cars from
    /// this array's length.
    /// </summary>
    private static readonly int[] carPrices = { 0, 5000, 12000 };

    /// <summary>
    /// Indexed [car, current level]: the price of the next level, so car 0's first upgrade costs 500.
    /// </summary>
    private static readonly int[,] upgradePrices =
    {
        { 500, 1000, 2000 },
        { 800, 1600, 3200 },
        { 1200, 2400, 4800 }
    };

    /// <summary>
    /// Within a car, slot i of carUpdates pairs with updateData[i] and with the "_i" suffix of its
    /// upgrade key.
    /// </summary>
    private static readonly CarUpdateData[] carUpdateData =
    {
        new CarUpdateData
        {
            // Example: car 0 with Engine (slot 0) at level 2 reads column 2 of each Engine row:
            // motorPower 1800, maxSpeed 16, forwardAcceleration 2.2.
            carUpdates = new[] { CarUpdateData.UpdateType.Engine, CarUpdateData.UpdateType.Fuel, CarUpdateData.UpdateType.Grip },
            updateData = new[]
            {
                new float[,] { { 1400, 1600, 1800, 2000 }, { 14, 15, 16, 17 }, { 1.8f, 2f, 2.2f, 2.4f } },
                new float[,] { { 100, 125, 150, 175 } },
                new float[,] { { 1f, 1.2f, 1.4f, 1.6f } }
            }
        },
        new CarUpdateData
        {
            carUpdates = new[] { CarUpdateData.UpdateType.Engine, CarUpdateData.UpdateType.Suspension, CarUpdateData.UpdateType.Turbo },
            updateData = new[]
            {
                new float[,] { { 1600, 1800, 2000, 2200 }, { 15, 16, 17, 18 }, { 2f, 2.2f, 2.4f, 2.6f } },
                new float[,] { { 0.3f, 0.4f, 0.5f, 0.6f }, { 3f, 3.5f, 4f, 4.5f }, { -0.5f, -0.55f, -0.6f, -0.65f } },
                new float[,] { { 100, 125, 150, 175 }, { 20, 18, 16, 14 }, { 60, 65, 70, 75 }, { 20, 22, 24, 26 } }
            }
        },
        new CarUpdateData
        {
            carUpdates = new[] { CarUpdateData.UpdateType.Engine, CarUpdateData.UpdateType.Fuel, CarUpdateData.UpdateType.Turbo },
            updateData = new[]
            {
                new float[,] { { 1800, 2000, 2200, 2400 }, { 16, 17, 18, 19 }, { 2.2f, 2.4f, 2.6f, 2.8f } },
                new float[,] { { 120, 145, 170, 195 } },
                new float[,] { { 100, 125, 150, 175 }, { 20, 18, 16, 14 }, { 70, 75, 80, 85 }, { 22, 24, 26, 28 } }
            }
        }
    };

    //-------------------------------------     CARS

    public static int GetCarCount()
    {
        return carPrices.Length;
    }

    public static int GetCarPrice(int carIdx)
    {
        // carIdx must be 0 to 2; any other index throws IndexOutOfRangeException.
        return carPrices[carIdx];
    }

    public static CarUpdateData GetCarUpdate(int carIdx)
    {
        return carUpdateData[carIdx];
    }

    /// <summary>
    /// Car 0 is always unlocked.
    /// </summary>
    public static bool IsCarUnlocked(int carIdx)
    {
        // A never-saved key reads as 0, which GetBool turns into false, so every car but 0 starts
        // locked.
        return carIdx == 0 || PlayerPrefsX.GetBool("carUnlocked" + carIdx);
    }

    public static void UnlockCar(int carIdx)
    {
        // Only the flag is written; no coins change here.
        PlayerPrefsX.SetBool("carUnlocked" + carIdx, true);
    }

    public static void SaveActualCarIndex(int carIdx)
    {
        PlayerPrefs.SetInt("actualCarIndex", carIdx);
    }

    public static int GetActualCarIndex()
    {
        return PlayerPrefs.GetInt("actualCarIndex", 0);
    }

    //-------------------------------------     UPGRADES

    public static int GetCarUpgradeLevel(int carIdx, int updateIdx)
    {
        // Example key "carUpgrade1_2" is car 1's Turbo slot; an unsaved key gives level 0.
        return PlayerPrefs.GetInt("carUpgrade" + carIdx + "_" + updateIdx, 0);
    }

    public static bool CanUpgrade(int carIdx, int updateIdx)
    {
        // Levels 0, 1 and 2 can still rise; 3 stops.
        return GetCarUpgradeLevel(carIdx, updateIdx) < MAX_UPGRADE_LEVEL;
    }

    /// <summary>
    /// The price of the next level; only valid while CanUpgrade is true.
    /// </summary>
    public static int GetUpgradePrice(int carIdx, int updateIdx)
    {
        // Example: car 1 at level 1 costs 1600. At level 3 the column index is out of range, hence
        // the CanUpgrade precondition.
        return upgradePrices[carIdx, GetCarUpgradeLevel(carIdx, updateIdx)];
    }

    public static void IncreaseCarUpdateLevel(int carIdx, int updateIdx)
    {
        // At level 3 the call changes nothing.
        if (CanUpgrade(carIdx, updateIdx))
        {
            PlayerPrefs.SetInt("carUpgrade" + carIdx + "_" + updateIdx, GetCarUpgradeLevel(carIdx, updateIdx) + 1);
        }
    }

    public static void ResetCarUpgrade(int carIdx)
    {
        // Sets each of this car's slots back to level 0; the car's unlock flag is left alone.
        for (int i = 0; i < carUpdateData[carIdx].carUpdates.Length; i++)
        {
            PlayerPrefs.SetInt("carUpgrade" + carIdx + "_" + i, 0);
        }
    }

    /// <summary>
    /// True when the coins cover a locked car or the next level of an unlocked car's upgrade.
    /// </summary>
    public static bool CanBuyCarOrUpgrade()
    {
        // Returns at the first affordable item, checking cars from 0 upward.
        for (int carIdx = 0; carIdx < GetCarCount(); carIdx++)
        {
            if (!IsCarUnlocked(carIdx))
            {
                // For a locked car only its price counts, not its upgrades.
                if (CoinsManager.IsEnoughMoney(GetCarPrice(carIdx)))
                    return true;
            }
            else
            {
                for (int i = 0; i < carUpdateData[carIdx].carUpdates.Length; i++)
                {
                    // CanUpgrade comes first so the && skips GetUpgradePrice at level 3, where its
                    // index would be out of range.
                    if (CanUpgrade(carIdx, i) && CoinsManager.IsEnoughMoney(GetUpgradePrice(carIdx, i)))
                        return true;
                }
            }
        }
        return false;
    }

    //-------------------------------------     LEVELS

    public static int GetNumberOfLevels()
    {
        return NUMBER_OF_LEVELS;
    }

    /// <summary>
    /// Level 0 is always unlocked.
    /// </summary>
    public static bool IsLevelUnlocked(int level)
    {
        return level == 0 || PlayerPrefsX.GetBool("levelUnlocked" + level);
    }

    public static void UnlockLevel(int level)
    {
        PlayerPrefsX.SetBool("levelUnlocked" + level, true);
    }

    public static int GetActualLevel()
    {
        return PlayerPrefs.GetInt("actualLevel", 0);
    }

    public static void SetActualLevel(int level)
    {
        PlayerPrefs.SetInt("actualLevel", level);
    }

    /// <summary>
    /// Returns a new array of three stars each call, so callers may change it freely.
    /// </summary>
    public static bool[] GetCollectedStars(int level)
    {
        // Without the key, GetBoolArray would read an empty string and return an empty array; a
        // saved array comes back with the length it was saved with.
        if (PlayerPrefs.HasKey("collectedStars" + level))
            return PlayerPrefsX.GetBoolArray("collectedStars" + level);
        return new bool[3];
    }

    public static void SaveCollectedStars(int level, bool[] collectedStars)
    {
        // Stored as one '0' or '1' character per star.
        PlayerPrefsX.SetBoolArray("collectedStars" + level, collectedStars);
    }

    //-------------------------------------     SETTINGS

    // Every switch is on until the player turns it off.

    public static void EnableMusic(bool enable)
    {
        // SetBool writes 1 or 0, which the == 1 check below reads back.
        PlayerPrefsX.SetBool("musicEnabled", enable);
    }

    public static bool IsMusicEnabled()
    {
        // Raw GetInt with default 1 is used because PlayerPrefsX.GetBool defaults to 0, which
        // would read an unsaved switch as off.
        return PlayerPrefs.GetInt("musicEnabled", 1) == 1;
    }

    public static void EnableSounds(bool enable)
    {
        PlayerPrefsX.SetBool("soundsEnabled", enable);
    }

    public static bool IsSoundsEnabled()
    {
        return PlayerPrefs.GetInt("soundsEnabled", 1) == 1;
    }

    public static void EnableNotifications(bool enable)
    {
        PlayerPrefsX.SetBool("notificationsEnabled", enable);
    }

    public static bool IsNotificationsEnabled()
    {
        return PlayerPrefs.GetInt("notificationsEnabled", 1) == 1;
    }

    public static void ShowPedals(bool show)
    {
        PlayerPrefsX.SetBool("pedalsEnabled", show);
    }

    public static bool IsPedalsEnabled()
    {
        return PlayerPrefs.GetInt("pedalsEnabled", 1) == 1;
    }
}
