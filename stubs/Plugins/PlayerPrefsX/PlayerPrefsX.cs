// Stand-in for the PlayerPrefsX script: bool arrays kept in PlayerPrefs as a string of '0'/'1'.
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetBoolArray(string key, bool[] boolArray)
	{
		// One '0'/'1' character per value, where PlayerPrefsX itself stores packed bits as base64.
		char[] chars = new char[boolArray.Length];
		for (int i = 0; i < chars.Length; i++)
		{
			chars[i] = boolArray[i] ? '1' : '0';
		}
		PlayerPrefs.SetString(key, new string(chars));
		return true;
	}

	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
	{
		bool[] result;
		if (!PlayerPrefs.HasKey(key))
		{
			result = new bool[defaultSize];
			for (int i = 0; i < defaultSize; i++)
			{
				result[i] = defaultValue;
			}
			return result;
		}
		string stored = PlayerPrefs.GetString(key, "");
		result = new bool[stored.Length];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = stored[i] == '1';
		}
		return result;
	}
}
