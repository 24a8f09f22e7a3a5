// Stand-in for the PlayerPrefsX script: bools and bool arrays kept in PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
        return true;
    }

    public static bool GetBool(string name) => PlayerPrefs.GetInt(name) == 1;

    /// <summary>Kept as a string of 0s and 1s, one per element.</summary>
    public static bool SetBoolArray(string key, bool[] boolArray)
    {
        char[] bits = new char[boolArray.Length];
        for (int i = 0; i < bits.Length; i++)
            bits[i] = boolArray[i] ? '1' : '0';
        PlayerPrefs.SetString(key, new string(bits));
        return true;
    }

    public static bool[] GetBoolArray(string key)
    {
        string bits = PlayerPrefs.GetString(key);
        bool[] values = new bool[bits.Length];
        for (int i = 0; i < values.Length; i++)
            values[i] = bits[i] == '1';
        return values;
    }
}
