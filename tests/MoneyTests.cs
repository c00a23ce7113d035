/*
 * Checks that coin and cash changes reach GameData and survive a save, a zeroing and a load; with
 * parallelization off, tests cannot race on shared static state.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MoneyTests : GameTest
{
	[Fact]
	public void AddDeductSaveAndLoad()
	{
		GameData.Coins = 100;
		GameData.Cash = 5;
		MoneySystem.AddCoins(50);
		MoneySystem.DeductCoins(30);
		MoneySystem.AddCash(2);
		MoneySystem.DeductCash(4);
		// 100 + 50 - 30 = 120 coins; 5 + 2 - 4 = 3 cash.
		Assert.Equal(120, GameData.Coins);
		Assert.Equal(3, GameData.Cash);
		MoneySystem.Save();
		GameData.Coins = GameData.Cash = 0;
		MoneySystem.load();
		Assert.Equal(120, GameData.Coins);
		Assert.Equal(3, GameData.Cash);
	}

	[Fact]
	public void ConnectivityIsFalseWithoutInternet()
	{
		Assert.False(Connectivity.Check());
	}
}
