/*
 * Copies the saved game between GameData and PlayerPrefs: save and Load work as a pair over the
 * same keys, the username has its own pair of calls, and LoadSettings reads GameSettings back.
 * Each load keeps the value already in memory when a key is absent, so a first run starts from
 * GameData's defaults.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves and loads GameData and GameSettings through PlayerPrefs.
/// </summary>
public class Saver {

	public static void save()
	{
		PlayerPrefs.SetInt("Coins", GameData.Coins);
		PlayerPrefs.SetInt("Cash", GameData.Cash);
		PlayerPrefs.SetInt("PlayerXp", GameData.PlayerXp);
		// CurrentTank reads "SelectedTank" as an index, so the name is kept under its own key.
		PlayerPrefs.SetString("SelectedTankName", GameData.SelectedTank);
		// Lists are stored comma-joined, and an empty list is stored as an empty string.
		PlayerPrefs.SetString("BoughtTanks", string.Join(",", GameData.BoughtTanks));
		PlayerPrefs.SetString("BoughtLevels", string.Join(",", GameData.BoughtLevels));
		PlayerPrefs.Save();
	}

	public static void Load()
	{
		GameData.Coins = PlayerPrefs.GetInt("Coins", GameData.Coins);
		GameData.Cash = PlayerPrefs.GetInt("Cash", GameData.Cash);
		GameData.PlayerXp = PlayerPrefs.GetInt("PlayerXp", GameData.PlayerXp);
		GameData.SelectedTank = PlayerPrefs.GetString("SelectedTankName", GameData.SelectedTank);
		GameData.BoughtTanks = List("BoughtTanks", GameData.BoughtTanks);
		GameData.BoughtLevels = List("BoughtLevels", GameData.BoughtLevels);
	}

	static List<string> List(string key, List<string> fallback)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return fallback;
		}
		// Empty pieces are dropped, so an empty string loads as an empty list rather than one
		// empty name, and "T90,,X" gives T90 and X.
		return new List<string>(PlayerPrefs.GetString(key).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
	}

	public static void SaveUsername()
	{
		PlayerPrefs.SetString("Username", GameData.username);
		PlayerPrefs.Save();
	}

	public static void LoadUsername()
	{
		if (PlayerPrefs.HasKey("Username"))
		{
			GameData.username = PlayerPrefs.GetString("Username");
		}
	}

	public static void LoadSettings()
	{
		GameSettings.GameVolume = PlayerPrefs.GetFloat("GameVolume", 1f);
		// Flags are stored as ints, with 1 meaning true.
		GameSettings.Sound = PlayerPrefs.GetInt("Sound", 0) == 1;
		GameSettings.Sensitivity = PlayerPrefs.GetFloat("Sensitivity", 1f);
		GameSettings.InvertAxis = PlayerPrefs.GetInt("InvertAxis", 0) == 1;
	}
}
