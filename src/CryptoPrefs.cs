/*
 * Static wrappers over Unity PlayerPrefs. Int, bool and string values pass straight through, and
 * bools are stored as the int 1 or 0. Long and double values are written as invariant-culture
 * strings and parsed back, so a key must be read with the same type it was written with.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// Saved settings, kept as plain PlayerPrefs; Long and Double are stored as strings.
/// </summary>
public class CryptoPrefs
{
    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        // Any nonzero stored int reads as true, not only 1.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static long GetLong(string key, long defaultValue)
    {
        // A missing key returns the default by formatting it and parsing it back. If the stored
        // string is not a valid long, long.Parse throws.
        return long.Parse(PlayerPrefs.GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static double GetDouble(string key, double defaultValue)
    {
        // The R format writes enough digits for the parsed double to equal the stored one.
        return double.Parse(PlayerPrefs.GetString(key, defaultValue.ToString("R", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
    }

    public static void SetDouble(string key, double value)
    {
        PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
