using System.Collections.Generic;

/// <summary>
/// The player's saved game. A new player owns and has selected the T90.
/// </summary>
public class GameData {
	public static int Coins = 0;
	public static int Cash = 0;
	public static int PlayerXp = 0;
	/// <summary>Null until a name is saved.</summary>
	public static string username = null;
	public static string SelectedTank = "T90";
	public static List<string> BoughtTanks = new List<string>() { "T90" };
	public static List<string> BoughtLevels = new List<string>();
}
