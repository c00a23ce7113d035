/*
 * Tests game rules through shared static state (GameData, GameSettings, PlayerPrefs,
 * PhotonNetwork) and the scene helpers inherited from GameTest. Each test starts from Campaign,
 * Garage or Load and drives input and time with Run scripts such as "click X", "type X value" and
 * "wait seconds", or steps frames with Engine.Step. It then checks objects found by name or static
 * values. Destroyed Unity objects compare as false, which is why several asserts pass a component
 * straight to Assert.False.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void Rewards_StepClampedAndCashOnlyAboveThirtyKills()
	{
		// 95 stepped by 10 toward 100 stops at 100 rather than 105; a zero step leaves 0
		// unchanged.
		Assert.Equal(100, GameManager.Lerp(95, 100, 10));
		Assert.Equal(0, GameManager.Lerp(0, 10, 0));
		Campaign();
		var manager = GameManager.Instance;
		manager.kills = 30;
		manager.CalculateScore();
		// 30 kills pay 3000 coins, which is 100 per kill, and at exactly 30 kills no cash.
		Assert.Equal(3000, GameData.Coins);
		Assert.Equal(0, GameData.Cash);
		manager.kills = 31;
		manager.CalculateScore();
		// One more kill, 31, is the first count that pays cash.
		Assert.Equal(1, GameData.Cash);
	}

	[Fact]
	public void ClampAngle_TakesOffOneTurnThenClamps()
	{
		// 370 - 360 = 10 and -370 + 360 = -10, both inside [-20, 60]; 100 lies above the range and
		// clamps to 60.
		Assert.Equal(10, OrbitCamera.ClampAngle(370, -20, 60));
		Assert.Equal(-10, OrbitCamera.ClampAngle(-370, -20, 60));
		Assert.Equal(60, OrbitCamera.ClampAngle(100, -20, 60));
	}

	[Fact]
	public void Enemies_TougherTypeSpawnsAsKillsRise()
	{
		Campaign();
		// Seven kills plus a destroyed enemy should trigger the next spawn; the loop allows up to
		// 30 frames for the EnemyTank3 clone.
		Tank.GetComponent<CannonShoot>().Kills = 7;
		Find<EnemyHealth>("Body").Armour = 0;
		for (int i = 0; i < 30 && !Find("EnemyTank3(Clone)"); i++) Engine.Step();
		Assert.Null(Find("EnemyTank1(Clone)"));
		var spawner = Object.FindObjectOfType<EnemySpawnManager>();
		// An EnemySelect of 2 matches the EnemyTank3 clone that spawned.
		Assert.Equal(2, spawner.EnemySelect);
		// The repeating call in the frame of the spawn adds none, nor does it once the player is gone.
		spawner.SelectEnemy();
		Assert.Single(Engine.Objects(), g => g.name == "EnemyTank3(Clone)");
		Run("wait 0.1");
		Find<EnemyHealth>("Body").Armour = 0;
		Engine.Step();
		Engine.Step();
		// With the player's armour at zero, four seconds must pass without any new enemy tank
		// appearing.
		Tank.GetComponent<TankHealth>().CurrentArmor = 0;
		Run("wait 4");
		Assert.DoesNotContain(Engine.Objects(), g => g.name.StartsWith("EnemyTank"));
	}

	[Fact]
	public void Garage_ShortOfMoneyAndUnboughtChangeNothing()
	{
		GameData.Cash = 15;
		Garage();
		// Buying Abrams with coins fails, opens the NotEnoughMoney panel, and Equip leaves the T90
		// selected.
		Run("click GarageButton", "click TierIII", "click AbramsButton", "click BuyWithCoins", "click EquipButton");
		Assert.True(Find("NotEnoughMoney").activeSelf);
		Assert.Equal("T90", GameData.SelectedTank);
		Run("click CloseNotEnoughMoney", "click TierI", "click M60Button", "click BuyWithCash");
		// A cash purchase of the M60 takes 15 to 5, so it costs 10, and it also selects the tank.
		Assert.Equal(5, GameData.Cash);
		Assert.Equal("M60", GameData.SelectedTank);
		Assert.False(Find("NotEnoughMoney").activeSelf);
		Assert.False(Find<UIButton>("TierI").isEnabled);
	}

	[Theory]
	[InlineData("", "x@y", "pw", "pw", "Please enter all the fields \n")]
	[InlineData("dave", "xy", "pw", "pw", "please check your input values \n")]
	public void Login_RegisterChecksInputBeforeSending(string name, string email, string pass, string again, string message)
	{
		Load("Login");
		Run("wait 0.1", "click RegisterTab", "type RegUsername " + name, "type RegEmail " + email, "type RegPassword " + pass, "type RegRepassword " + again, "click Register", "wait 0.1");
		Assert.Equal(message, Text("Message"));
		Assert.Equal(Color.red, Find<UISprite>("MessageBox").color);
		// Username staying null shows the check stopped registration before anything was stored.
		Assert.Null(GameData.username);
	}

	[Fact]
	public void Login_ServerRefusalShowsRedAndOfflineNeedsASavedName()
	{
		Load("Login");
		Run("wait 0.1", "type LogUsername nobody", "type LogPassword pw", "click Login", "wait 0.1");
		// The server's 401 refusal is shown verbatim, in red.
		Assert.Equal("ERROR: 401 Wrong username or password\n", Text("Message"));
		Assert.Equal(Color.red, Find<UISprite>("MessageBox").color);
		Run("click Offline", "wait 0.1");
		// Offline mode is refused until PlayerPrefs holds a Username key; once it does, Offline
		// opens GarageMain.
		Assert.Equal("Please register atleast one username in order to use offline mode", Text("Message"));
		PlayerPrefs.SetString("Username", "erin");
		Run("wait 0.1", "click Offline", "wait 0.1");
		Assert.Equal("GarageMain", Scene);
	}

	[Fact]
	public void GameTime_CampaignCountsDownThenUpAndLoneMultiplayerAborts()
	{
		Garage();
		Run("click PlayButton", "click Campaign", "click Airport", "wait 0.2");
		// 0.2 s in, the countdown still shows and the tank controls are hidden.
		Assert.Equal("2", Find<Text>("CountDownText").text);
		Assert.False(Find("TankControls").activeSelf);
		Run("wait 5");
		// About 5.2 s after entering the level, PlayTime lies between 2 and 3, so time spent in
		// the countdown is not counted.
		Assert.InRange(GameTime.Instance.PlayTime, 2, 3);

		Run("click Leave", "wait 8", "click Menu", "wait 0.1", "click PlayButton", "click Multiplayer", "click Airport", "wait 119");
		// A lone multiplayer player still waits at 119 s; within 2 more seconds the game returns
		// to GarageMain.
		Assert.True(Find("Waiter").activeSelf);
		Assert.Equal("Airport", Scene);
		Run("wait 2");
		Assert.Equal("GarageMain", Scene);
	}

	[Fact]
	public void GameModes_EachModeLeavesTheOtherModesRoom()
	{
		Garage();
		Run("click PlayButton", "click Campaign", "join bob Abrams");
		// The campaign room admits no other player, so bob's join leaves the count at 1.
		Assert.Equal(1, PhotonNetwork.room.playerCount);
		Run("click BackButton", "click PlayButton", "click Multiplayer", "wait 0.1");
		// Multiplayer must leave offline mode and the offline room; returning to Campaign must
		// restore both.
		Assert.False(PhotonNetwork.offlineMode);
		Assert.NotEqual("offlineRoom", PhotonNetwork.room.name);
		Run("click BackButton", "click PlayButton", "click Campaign");
		Assert.True(PhotonNetwork.offlineMode);
		Assert.Equal("offlineRoom", PhotonNetwork.room.name);
	}

	[Fact]
	public void Purchaser_LevelWithReceiptIsAdded()
	{
		Garage();
		UnityEngine.Purchasing.UnityPurchasing.approveForTest = true;
		Run("click ShopButton", "click Buy_level_hell");
		Assert.True(Purchaser.Instance.SucessfullPurchase);
		// The first purchase succeeds but adds no level.
		Assert.Empty(GameData.BoughtLevels);
		Run("click Buy_level_hell");
		// Only the second click, after a successful purchase, adds the level's name.
		Assert.Equal(new[] { "The Hell_C" }, GameData.BoughtLevels);
	}

	[Fact]
	public void Saver_SettingsDefaultOrSavedAndUsernameRoundTrip()
	{
		Saver.LoadSettings();
		// With nothing stored, volume defaults to 1 and sound to off.
		Assert.Equal(1, GameSettings.GameVolume);
		Assert.False(GameSettings.Sound);
		PlayerPrefs.SetFloat("GameVolume", 0.25f);
		PlayerPrefs.SetInt("Sound", 1);
		Saver.LoadSettings();
		Assert.Equal(0.25f, GameSettings.GameVolume);
		// A stored Sound int of 1 reads back as true.
		Assert.True(GameSettings.Sound);
		GameData.username = "frank";
		Saver.SaveUsername();
		GameData.username = null;
		Saver.LoadUsername();
		Assert.Equal("frank", GameData.username);
	}

	[Fact]
	public void Destruction_BarrelsEnemiesAndTheTankAtZero()
	{
		Campaign();
		var barrel = Find<DamageObject>("BarrelBody");
		barrel.Health = 0;
		Run("wait 0.1");
		// A barrel at zero health is destroyed and replaced by a Wreck clone.
		Assert.False(barrel);
		Assert.Contains(Engine.Objects(), g => g.name == "Wreck(Clone)");

		var enemy = Find<EnemyHealth>("Body");
		var bar = enemy.Bar;
		enemy.TakeDamage(enemy.Armour);
		// Score rises as soon as the damage lands, before the enemy and its health bar are
		// destroyed.
		Assert.Equal(1, PlayerScore.Score);
		Run("wait 0.1");
		Assert.False(enemy);
		Assert.False(bar);

		var camera = Find("TankCamera");
		Tank.GetComponent<TankHealth>().CurrentArmor = -5;
		Run("wait 0.1");
		// Armour below zero destroys the tank but keeps its camera, and Play Again is disabled.
		Assert.Null(Tank);
		Assert.True(camera);
		Assert.True(GameManager.Instance.GameOverScreen.PlayAgain.isEnabled == false);
	}

	[Fact]
	public void Gun_MagazineEmptiesThenReloads()
	{
		Campaign();
		var gun = Tank.GetComponent<Gun>();
		for (int i = 0; i < 10; i++) Run("click GunShoot");
		// Ten shots empty the ten-round magazine.
		Assert.Equal(0, gun.RemainingBullets);
		Run("wait 0.1");
		Assert.False(gun.GunButton.activated);
		Assert.True(Find("GunReloadText").activeSelf);
		Run("wait 2");
		// Within two seconds the reload refills all ten rounds and re-enables the button.
		Assert.Equal(10, gun.RemainingBullets);
		Assert.True(gun.GunButton.activated);
		// The earlier shots also destroyed the level's barrel.
		Assert.Null(Find("BarrelBody"));
		// A shot that hits nothing makes no blast.
		int blasts = Engine.Objects().Count(g => g.name == "HitBlast(Clone)");
		// Turned 90 degrees, the barrel points where the next shot hits nothing.
		Tank.transform.rotation = Quaternion.Euler(0, 90, 0);
		Run("click GunShoot");
		Assert.Equal(9, gun.RemainingBullets);
		Assert.Equal(blasts, Engine.Objects().Count(g => g.name == "HitBlast(Clone)"));
	}

	[Fact]
	public void Cannon_HitOnATankWithSoundOnAndProjectiles()
	{
		Campaign();
		var target = (GameObject)Object.Instantiate(Resources.Load("M60"), new Vector3(0, 0, 6), Quaternion.identity);
		// An owner id of 2 makes the spawned M60 count as another player's tank.
		target.GetComponent<PhotonView>().ownerId = 2;
		Run("click Shoot");
		Assert.True(target.GetComponent<TankHealth>().CurrentArmor < 150);
		Assert.True(Tank.GetComponent<CannonShoot>().DamageDone >= 20);
		Assert.Contains(Engine.Objects(), g => g.name == "Pop(Clone)");
		// A hit costs armour, records at least 20 damage, spawns a Pop effect and pushes the
		// shooter back along negative z.
		Assert.True(Tank.GetComponent<Rigidbody>().velocity.z < 0);
		Assert.DoesNotContain("Exception", Log.ToString());

		Object.Destroy(target);
		var cannon = Tank.GetComponent<CannonShoot>();
		cannon.ShootRaycast = false;
		cannon.ShootProjectiles = true;
		// The barrel is cleared and the enemy left with 1 armour, so a single projectile both
		// reaches it and kills it.
		Find<DamageObject>("BarrelBody").Health = 0;
		var enemy = Find<EnemyHealth>("Body");
		enemy.Armour = 1;
		Run("wait 3", "click Shoot", "wait 1");
		Assert.Equal(1, cannon.Kills);
		Assert.False(enemy);
	}

	[Fact]
	public void EnemyAi_AimsFiresHighlightsAndTreesFall()
	{
		Campaign();
		Find<DamageObject>("BarrelBody").Health = 0;
		Run("wait 5");
		// After five seconds the enemy has fired on the player and is highlighted, with the
		// crosshair red and its inner part shrunk.
		Assert.True(Tank.GetComponent<TankHealth>().CurrentArmor < 100);
		Assert.True(Find<HighlighterController>("EnemyTank1(Clone)").Highlighted);
		Assert.Equal(Color.red, Find<Image>("CrosshairMoving").color);
		Assert.True(Find<Image>("CrosshairIn").transform.localScale.x < 1);
		Run("click Shoot", "wait 3", "click Shoot", "wait 3", "click Shoot", "wait 1");
		// Three shots spaced three seconds apart leave the tree's rigidbody non-kinematic, so it
		// can fall.
		Assert.False(Find<Rigidbody>("Tree").isKinematic);

		// A nearer enemy turned aside: its barrel follows the turret, and the aim moving straight
		// to it clears the first one's highlight.
		var second = (GameObject)Object.Instantiate(Resources.Load("EnemyTankNew/EnemyTank2"), new Vector3(0, 0, 12), Quaternion.Euler(0, 90, 0));
		Run("wait 2");
		Assert.InRange(second.transform.Find("Body").Find("EnemyBarrel").eulerAngles.y, 170, 190);
		Assert.True(second.GetComponent<HighlighterController>().Highlighted);
		Assert.False(Find<HighlighterController>("EnemyTank1(Clone)").Highlighted);

		// The level's barrel sight: a ray that meets nothing puts the crosshair 50 m along it, and
		// the crosshair shrinks once the speed falls below the last sample.
		Tank.GetComponent<CrossHair>().enabled = false;
		var sight = Find<crosshair>("BarrelSight");
		sight.transform.rotation = Quaternion.Euler(0, 90, 0);
		var body = sight.GetComponent<Rigidbody>();
		body.velocity = new Vector3(5, 0, 0);
		Run("wait 2.5");
		var moving = Find<Image>("CrosshairMoving").rectTransform;
		// Within one pixel of the projected point.
		Assert.True(Vector3.Distance(sight.MainCamera.WorldToScreenPoint(sight.transform.position + sight.transform.forward * 50), moving.position) < 1);
		float size = moving.localScale.x;
		body.velocity = Vector3.zero;
		Run("wait 2.5");
		Assert.True(moving.localScale.x < size);
	}
}
