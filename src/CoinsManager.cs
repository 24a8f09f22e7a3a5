using UnityEngine;

/// <summary>
/// The player's coins, kept in PlayerPrefs, and the coins and trick bonus of the level being
/// played, which are paid out when the level ends.
/// </summary>
public static class CoinsManager
{
    public const int flipBonus = 50;
    public const int airTimeBonus = 25;

    public static int levelCoins, levelTrickBonusCoins;

    public static int playerCoins
    {
        get { return PlayerPrefs.GetInt("playerCoins", 0); }
    }

    public static void AddMoney(int amount)
    {
        PlayerPrefs.SetInt("playerCoins", playerCoins + amount);
    }

    public static void Buy(int price)
    {
        PlayerPrefs.SetInt("playerCoins", playerCoins - price);
    }

    public static bool IsEnoughMoney(int price)
    {
        return playerCoins >= price;
    }

    public static void AddCoinToTrickBonus(int coins)
    {
        levelTrickBonusCoins += coins;
    }
}
