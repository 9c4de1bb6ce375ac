/*
 * Typed get and set calls that go straight through to PlayerPrefs under the caller's key; each
 * getter gives back its default when the key holds nothing.
 */
using UnityEngine;

/// <summary>
/// Saved data over PlayerPrefs. Bools are kept as 0 or 1 and longs as text.
/// </summary>
public static class UserDataManager {

	public static string GetString(string key, string defaultValue = "")
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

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
		// Any stored number other than 0 reads as true, so 2 or -1 give true too.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static long GetLong(string key, long defaultValue)
	{
		// The default is turned to text first, so an absent key parses back to it; stored text
		// that is not a whole number makes long.Parse throw.
		return long.Parse(PlayerPrefs.GetString(key, defaultValue.ToString()));
	}

	public static void SetLong(string key, long value)
	{
		PlayerPrefs.SetString(key, value.ToString());
	}

	/// <summary>
	/// Clears all saved data.
	/// </summary>
	public static void Reset()
	{
		PlayerPrefs.DeleteAll();
	}
}
