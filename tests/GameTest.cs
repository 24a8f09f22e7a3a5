using System.Globalization;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using TMPro;
using UnityEngine;
using Xunit;

// The game's statics (scores, flags, tweens, PlayerPrefs, scenes) are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh at the splash scene, as the host does, in English.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        NotificationManager.Pending.Clear();
        SetLanguage("en-US");
        Host.Start();
    }

    protected static void SetLanguage(string culture) =>
        CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(culture);

    protected static string Run(params string[] lines) => string.Concat(lines.Select(Host.Execute));

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    protected static bool Active(string name) => GameObject.Find(name) != null;

    /// <summary>From the splash to the menu, past the first start's sweep.</summary>
    protected static void ToMenu() => Run("wait 10");

    /// <summary>From the menu into a level with the given car, as a level button does.</summary>
    protected static LevelController ToLevel(int level = 0, int car = 0)
    {
        GameData.SaveActualCarIndex(car);
        Run("wait 7");
        GameController.PlayGame(level);
        Run("wait 1");
        return Get<LevelController>("LevelController");
    }
}
