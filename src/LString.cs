/*
 * Holds string keys grouped into menu, performance, level, tutorial and dialog sets. Each field's
 * value is spelled exactly like its field name. The fields are public, static and not readonly, so
 * an assignment anywhere changes the value for every reader.
 */
using UnityEngine;

public class LString {
	/// <summary>
	/// Keys such as QUIT and QUITINFO come in base and "INFO" pairs, which lets a caller form one
	/// key from the other by appending "INFO".
	/// </summary>
	public static string MAP="MAP";
	public static string GARAGE="GARAGE";
	public static string RESTART="RESTART";
	public static string NEXT="NEXT";
	public static string PLAY="PLAY";
	public static string GO="GO";
	public static string SETTINGS="SETTINGS";
	public static string LANGUAGE="LANGUAGE";
	public static string INSTRUCTIONS="INSTRUCTIONS";
	public static string DESCRIPTION="DESCRIPTION";
	public static string SHOWPEDALS="SHOWPEDALS";
	public static string NOTIFICATIONS="NOTIFICATIONS";
	public static string QUIT="QUIT";
	public static string QUITINFO="QUITINFO";
	public static string YES="YES";
	public static string NO="NO";
	public static string DAILYBONUS="DAILYBONUS";
	public static string DAY="DAY";
	public static string COLLECT="COLLECT";
	/// <summary>
	/// ON and OFF are a pair, so code can pick one with a single boolean test.
	/// </summary>
	public static string ON="ON";
	public static string OFF="OFF";
	
	// Performance 
	public static string ENGINE = "ENGINE";
	public static string GRIP = "GRIP";
	public static string SUSPENSION = "SUSPENSION";
	public static string TURBO = "TURBO";
	public static string FUEL = "FUEL";
	
	// LEVEL
	public static string PAUSE = "PAUSE";
	public static string RESUME="RESUME";
	public static string OUTOFFUEL="OUTOFFUEL";
	public static string DRIVERDOWN ="DRIVERDOWN";
	public static string LOWFUEL="LOWFUEL";
	public static string BACKFLIP="BACKFLIP";
	public static string FRONTFLIP="FRONTFLIP";
	public static string WHEELIE="WHEELIE";
	public static string AIRTIME="AIRTIME";
	public static string LEVEL="LEVEL";
	public static string STAGECOMPLETED="STAGECOMPLETED";
	public static string LOCKED="LOCKED";
	public static string UNLOCK="UNLOCK";
	public static string COINS="COINS";
	public static string TRICKBONUS="TRICKBONUS";
	public static string TOTAL="TOTAL";
	
	// Tutorial   
	public static string TUTORIAL_1 = "TUTORIAL_1";
	public static string TUTORIAL_2 = "TUTORIAL_2";
    public static string TUTORIAL_3 = "TUTORIAL_3";
	public static string TUTORIAL_4 = "TUTORIAL_4";

    // Dialogs
    public static string ENGINEINFO = "ENGINEINFO";
    public static string GRIPINFO = "GRIPINFO";
    public static string SUSPENSIONINFO = "SUSPENSIONINFO";
    public static string TURBOINFO = "TURBOINFO";
    public static string FUELINFO = "FUELINFO";
    /// <summary>
    /// ENDGAME_1 and ENDGAME_2 follow the same numbered pattern as the tutorial keys.
    /// </summary>
    public static string ENDGAME_1 = "ENDGAME_1";
    public static string ENDGAME_2 = "ENDGAME_2";
    public static string DAILYBONUSNOTIFICATION = "DAILYBONUSNOTIFICATION";
    public static string DONTMISSTHECHANCE = "DONTMISSTHECHANCE";
}
