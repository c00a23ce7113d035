using UnityEngine;
public class MoneySystem {
	/// <summary>
	/// No balance check, so a balance can go below zero; Save stores it.
	/// </summary>
	public static void AddCoins(int coins)
    {
        GameData.Coins += coins;
    }
	public static void AddCash(int cash)
	{
		GameData.Cash += cash;
	}
	public static void DeductCoins(int coins)
	{
        GameData.Coins -= coins;
	}
	public static void DeductCash(int cash)
	{
        GameData.Cash -= cash;
	}

    public static void Save()
    {
        Saver.save();
    }

    public static void load()
    {
        Saver.Load();
    }
}
