/*
 * Holds every localized UI string in static fields, which the label controllers read. InitLanguage
 * detects the device language, initializes LocalizationManager and fills the fields.
 * ChangeLanguage does the same for a given language name. Each string is uppercased, and an id
 * with no entry becomes an empty string. Label controllers must reload their texts after either
 * call to show the new strings.
 */
using System;
using UnityEngine;

public class TextManager : MonoBehaviour {

    public static string engineText;
    public static string gripText;
    public static string suspensionText;
    public static string fuelText;
    public static string turboText;

    public static string engineInfoText;
    public static string gripInfoText;
    public static string suspensionInfoText;
    public static string fuelInfoText;
    public static string turboInfoText;

    public static string showPedalsText;
    public static string notificationsText;

    public static string onText;
    public static string offText;

    public static string noText;
    public static string yesText;

    public static string collectText;

    public static string exitText;
    public static string quitText;
    public static string settingsText;

    public static string pauseText;
    public static string restartText;
    public static string garageText;

    public static string quitInfoText;

    public static string dailyBonusText;

    public static string levelText;
    public static string coinsText;
    public static string trickBonusText;
    public static string totalText;

    public static string maxText;

    public static string dayText;
    public static string nextText;

    public static string dailyBonusNotificationText;
    public static string dontMissTheChanceText;

    public static string backFlipText;
    public static string frontFlipText;
    public static string airTimeText;

    public static string outOfFuelText;

    public static void InitLanguage() {
        // Example: a German device gives SystemLanguage.German, and init maps its name "German" to
        // "de".
        LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
        LoadTexts();
    }

    private static string GetText(string id) {
        // ToUpper with no argument applies the current culture's casing rules.
        return LocalizationManager.i.GetText(id).ToUpper();
    }

    /// <summary>
    /// lang is a language name such as "French", not a code such as "fr". An unknown name falls
    /// back to English.
    /// </summary>
    public void ChangeLanguage(string lang) {
        // Each call reloads and reparses the whole XML resource.
        LocalizationManager.i.init(lang);
        LoadTexts();
    }

    private static void LoadTexts() {
        engineText = GetText(LString.ENGINE);
        gripText = GetText(LString.GRIP);
        suspensionText = GetText(LString.SUSPENSION);
        fuelText = GetText(LString.FUEL);
        turboText = GetText(LString.TURBO);

        engineInfoText = GetText(LString.ENGINEINFO);
        gripInfoText = GetText(LString.GRIPINFO);
        suspensionInfoText = GetText(LString.SUSPENSIONINFO);
        fuelInfoText = GetText(LString.FUELINFO);
        turboInfoText = GetText(LString.TURBOINFO);

        showPedalsText = GetText(LString.SHOWPEDALS);
        notificationsText = GetText(LString.NOTIFICATIONS);

        onText = GetText(LString.ON);
        offText = GetText(LString.OFF);

        noText = GetText(LString.NO);
        yesText = GetText(LString.YES);

        collectText = GetText(LString.COLLECT);

        quitText = GetText(LString.QUIT);
        settingsText = GetText(LString.SETTINGS);

        pauseText = GetText(LString.PAUSE);
        restartText = GetText(LString.RESTART);
        garageText = GetText(LString.GARAGE);

        quitInfoText = GetText(LString.QUITINFO);

        dailyBonusText = GetText(LString.DAILYBONUS);

        levelText = GetText(LString.LEVEL);
        coinsText = GetText(LString.COINS);
        trickBonusText = GetText(LString.TRICKBONUS);
        totalText = GetText(LString.TOTAL);

        // Not localized: this is the literal "MAX" in every language.
        maxText = "MAX";

        dayText = GetText(LString.DAY);
        nextText = GetText(LString.NEXT);

        dailyBonusNotificationText = GetText(LString.DAILYBONUSNOTIFICATION);
        dontMissTheChanceText = GetText(LString.DONTMISSTHECHANCE);

        backFlipText = GetText(LString.BACKFLIP);
        frontFlipText = GetText(LString.FRONTFLIP);
        airTimeText = GetText(LString.AIRTIME);

        outOfFuelText = GetText(LString.OUTOFFUEL);
    }
}
