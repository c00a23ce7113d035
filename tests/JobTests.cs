/*
 * Xunit facts that each play one job end to end: they load a scene, feed the host's command
 * strings through Run (clicks, typing, keys, touches, waits), then assert on scene names, UI text,
 * GameData, PlayerPrefs and live objects. Every fact starts from the world that GameTest's
 * constructor rebuilds, with only the T90 owned, no money, its own temp folder and a login server
 * shared by all tests. Garage, Campaign and Multiplayer are the usual ways into play. Load always
 * takes one Engine.Step, so the queued scene is built before the next line runs. Until instead
 * steps in real time, for downloads and requests that finish on other threads.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job of shared/jobs.md, played as the host plays it.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void DownloadsThenLoadsSavesAndGoesStraightOnLater()
	{
		// Saved before the first run; GameTest set GameData.Coins to 0, so the 500 asserted after
		// Startup shows the prefs file was loaded.
		PlayerPrefs.SetInt("Coins", 500);
		// As on a phone, the installed package's folder can't be written.
		Application.dataPath = Path.Combine(Dir, "package");
		Load("Downloader");
		// Until gives the download up to 500 steps with 10 ms sleeps, about five seconds of real
		// time, and the next assert fails if Startup was never reached.
		Until(() => Scene == "Startup");
		Assert.Equal("Startup", Scene);
		Assert.Equal(500, GameData.Coins);
		// GetFiles looks only at Dir itself and not at the package subfolder, so the one expected
		// .obb has to be written straight into Dir.
		Assert.Single(Directory.GetFiles(Dir, "*.obb"));

		// The second run uses the same folder, with money cleared and the server set to an address
		// whose connections the last check expects to be refused. The .obb already there lets
		// Downloader reach Startup within 0.1 s, and Coins come back from the saved prefs.
		GameData.Coins = 0;
		Engine.Reset();
		World.Setup(Dir, "http://127.0.0.1:1");
		Load("Downloader");
		Run("wait 0.1");
		Assert.Equal("Startup", Scene);
		Assert.Equal(500, GameData.Coins);

		Engine.Reset();
		// The third run uses an empty subfolder with no .obb, so a download is needed, and the
		// refused connection keeps Downloader on screen with the error in its Info text.
		World.Setup(Directory.CreateDirectory(Path.Combine(Dir, "new")).FullName, "http://127.0.0.1:1");
		Load("Downloader");
		Until(() => Find<Text>("Info").text.Contains("refused"));
		Assert.Equal("Downloader", Scene);
	}

	[Fact]
	public void IntroLoadsLoginAndManagersOutliveScenes()
	{
		Load("Startup");
		// Nine seconds of frames carry the intro through to the Login scene.
		Run("wait 9");
		Assert.Equal("Login", Scene);

		Garage();
		var kept = new Object[] { LoadingScreen.Instance, MusicManager.Instance, AdvertisementHandler._Instance, Purchaser.Instance };
		Assert.True(MusicManager.Instance.GetComponent<AudioSource>().isPlaying);
		Load("Test");
		// Assert.True on a Unity Object uses its bool conversion, which turns false once the
		// object is destroyed, so this checks that each manager outlived the scene change.
		Assert.All(kept, o => Assert.True(o));
	}

	[Fact]
	public void RegisterLogInAndGoOn()
	{
		Load("Login");
		// Registration goes to the static LoginServer, whose accounts file lasts for the whole
		// test run, so the account carol stays registered for any later test.
		Run("wait 0.1", "click RegisterTab", "type RegUsername carol", "type RegEmail carol@example.com", "type RegPassword pw", "type RegRepassword pw", "click Register", "wait 0.1");
		Assert.Equal("Registration successful", Text("Message"));
		Assert.Equal(Color.green, Find<UISprite>("MessageBox").color);
		// The username is saved at registration, before any login.
		Assert.Equal("carol", PlayerPrefs.GetString("Username"));
		Run("click LoginTab", "type LogUsername carol", "type LogPassword pw", "click Login", "wait 0.1");
		Assert.Equal("Login successful", Text("Message"));
		Run("click PlayOn", "wait 0.1");
		Assert.Equal("GarageMain", Scene);
	}

	[Fact]
	public void MenusSwitchAndBackQuitsFromMain()
	{
		Garage();
		Run("click ShopButton");
		Assert.True(Find<MainMenu>("ShopPanel").IsOpen);
		Assert.False(Find<MainMenu>("MainPanel").IsOpen);
		// Escape acts as Back, returning from the shop to the main panel.
		Run("key Escape");
		Assert.True(Find<MainMenu>("MainPanel").IsOpen);
		Run("click CreditsButton");
		Assert.True(Find("CreditsWindow").activeSelf);
		// A second CreditsButton click closes the window, and BackButton on the main panel asks to
		// quit, which only sets quitRequested in this world.
		Run("click CreditsButton", "click BackButton");
		Assert.False(Find("CreditsWindow").activeSelf);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void BuyEquipAndKeepAfterRestart()
	{
		GameData.Coins = 6000;
		Garage();
		Run("click GarageButton", "click M60Button", "click BuyWithCoins", "wait 0.1");
		// 6000 coins less the M60's price leaves 1000, so the tank costs 5000 coins.
		Assert.Equal(1000, GameData.Coins);
		Assert.Equal("M60", GameData.SelectedTank);
		Assert.Equal("Equiped", Text("EquipButtonText"));
		Run("click Info");
		Assert.False(Find("BattleButton").activeSelf);
		Run("click CloseInfo");
		Assert.True(Find("BattleButton").activeSelf);
		// The garage's CurrentTank still reports the T90 after the M60 is equipped.
		Assert.Equal("T90", Find<CurrentTank>("CurrentTank").ActiveTank.name);

		// Clearing the values in memory and calling Saver.Load checks that the purchase and the
		// selection were saved, not only held in GameData.
		GameData.Coins = 0;
		GameData.SelectedTank = "T90";
		Saver.Load();
		Assert.Equal(1000, GameData.Coins);
		Assert.Equal("M60", GameData.SelectedTank);
		Assert.Contains("M60", GameData.BoughtTanks);
	}

	[Fact]
	public void PurchaseFailsUnpaidAndSaysSo()
	{
		Garage();
		// GameTest leaves UnityPurchasing.approveForTest false, so the purchase is declined, and
		// the message must match exactly, spacing included.
		Run("click ShopButton", "click Buy_starterpack_coins");
		Assert.True(Find("MessagePanel").activeSelf);
		Assert.Equal("Purchase Failed , Reason :PaymentDeclined", Text("MessageText"));
		Run("click MessageButton");
		Assert.False(Find("MessagePanel").activeSelf);
	}

	[Fact]
	public void LevelLoadsBehindLoaderAndBannerCloses()
	{
		Garage();
		Assert.True(Object.FindObjectOfType<AdMobPlugin>().bannerVisible);
		Run("click PlayButton", "click Campaign");
		// Load is called directly. The Loader overlay shows at once, and one Engine.Step then
		// completes the scene load queued for the end of that frame.
		Find<LoadLevel>("DesertLoader").Load();
		Assert.True(Find("Loader").activeSelf);
		Engine.Step();
		Assert.Equal("Desert", Scene);
		Assert.False(LoadingScreen.Instance.GameLoadingScreen.activeSelf);
		Assert.False(Object.FindObjectOfType<AdMobPlugin>().bannerVisible);
	}

	[Fact]
	public void CampaignSpawnsFightsAndHitsTheBarrel()
	{
		Campaign();
		Assert.True(Find("TankControls").activeSelf);
		Assert.True(GameTime.GameStarted);
		var enemy = Find<EnemyHealth>("Body");
		Assert.Equal("EnemyTank1", Find<FloatingBar>("FloatingBar(Clone)").Name.text);
		Run("click Shoot");
		// The first shot hits the barrel: its Health falls below 30 and the reload bar empties.
		Assert.True(Find<DamageObject>("BarrelBody").Health < 30);
		Assert.True(Find<Image>("CannonReload").fillAmount < 0.1f);
		Assert.True(Tank.transform.position.z < 0);
		// Recoil is an impulse on the 1000 kg tank, and reloading takes the whole three seconds.
		Assert.InRange(Tank.GetComponent<Rigidbody>().velocity.magnitude, 1, 2);
		Run("wait 2");
		// Two of the three reload seconds give a fill near 2/3, about 0.67, inside the 0.6 to 0.75
		// range.
		Assert.InRange(Find<Image>("CannonReload").fillAmount, 0.6f, 0.75f);
		// The 1- and 3-second waits complete each reload before the next shot, and these later
		// shots are expected to reach the enemy's armour.
		Run("wait 1", "click Shoot", "wait 3", "click Shoot");
		Assert.True(enemy.Armour < enemy.MaxArmour);
		Assert.Single(Engine.Objects(), g => g.name == "Pop(Clone)");
	}

	[Fact]
	public void GameOverTalliesOnceSavesAndReturns()
	{
		Campaign();
		Tank.GetComponent<CannonShoot>().Kills = 3;
		// Three kills and no armour end the match, and the 20-second wait lets the game-over
		// screen do its tally.
		Tank.GetComponent<TankHealth>().CurrentArmor = 0;
		Run("wait 20");
		// The three kills give 300 coins and 150 XP, also saved to PlayerPrefs; a second tally
		// during the long wait would push these past the asserted values.
		Assert.Equal(300, GameData.Coins);
		Assert.Equal(150, GameData.PlayerXp);
		Assert.Equal(300, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("3", Text("KillsText"));
		Assert.Equal("300", Text("CoinsEarnedText"));
		Assert.Equal("0", Text("CashEarnedText"));
		Assert.Equal(1, Object.FindObjectOfType<AdMobPlugin>().interstitialsShown);
		Run("click PlayAgain", "wait 4");
		Assert.Equal("Airport", Scene);
		// Assert.True on the GameObject checks that a live tank spawned in the restarted match.
		Assert.True(Tank);
		Run("click Leave", "wait 6", "click Menu", "wait 0.1");
		Assert.Equal("GarageMain", Scene);
		Assert.False(GameModes.Campaign);
	}

	[Fact]
	public void MultiplayerMatchEndsWithScoreList()
	{
		Multiplayer();
		Assert.True(GameTime.GameStarted);
		Assert.Same(Tank, NetworkPlayerObject.Instance.Player);
		// The master's timers, as a receiving client reads them.
		var stream = new PhotonStream(false);
		// PhotonStream(false) is a reading stream, so OnPhotonSerializeView reads these three
		// values back in the order they were sent; only the first, 200, is checked, as PlayTime.
		stream.SendNext(200);
		stream.SendNext(0f);
		stream.SendNext(30);
		GameTime.Instance.OnPhotonSerializeView(stream, new PhotonMessageInfo());
		Assert.Equal(200, GameTime.Instance.PlayTime);
		var rival = Find("Abrams(Clone)");
		Assert.False(rival.GetComponent<PhotonView>().isMine);
		// The main camera is the one under the local tank, not the rival's.
		Assert.Same(Tank.GetComponentInChildren<Camera>(), Camera.main);
		// The rival's shot, as it runs here, leaves this player's published totals alone.
		Find<DamageObject>("BarrelBody").Health = 0;
		Run("wait 0.1");
		// A 30-point shot from the rival leaves the local tank at 70 armour.
		rival.GetComponent<CannonShoot>().Shoot1(30);
		Assert.Equal(70, Tank.GetComponent<TankHealth>().CurrentArmor);
		Assert.Equal(0, PhotonNetwork.player.customProperties["DMG"]);
		// GunShoot adds 5 to this player's DMG.
		Run("click GunShoot");
		Assert.Equal(5, PhotonNetwork.player.customProperties["DMG"]);
		// This fires up to 20 cannon shots, 3 seconds apart, and stops once the rival is
		// destroyed, which its bool conversion reports.
		for (int i = 0; i < 20 && rival; i++) Run("click Shoot", "wait 3");
		Assert.False(rival);
		var cannon = Tank.GetComponent<CannonShoot>();
		Assert.Equal(1, cannon.Kills);
		GameTime.Instance.PlayTime = 61;
		Run("wait 2");
		Assert.False(PhotonNetwork.room.open);
		Assert.Equal(1, GameManager.Instance.kills);
		// The 75-second wait lets the end of the match show the ScoreList, with the local player's
		// row first and bob with his Abrams second.
		Run("wait 75");
		Assert.True(Find("ScoreList").activeSelf);
		var rows = Find("ScoreGrid").GetComponentsInChildren<PlayerNameAndScore>();
		Assert.Equal(2, rows.Length);
		Assert.Equal(cannon.DamageDone.ToString(), rows[0].Damage.text);
		Assert.Equal("1", rows[0].Kills.text);
		Assert.Equal("bob", rows[1].PlayerName.text);
		Assert.Equal("Abrams", rows[1].Vehicle.text);
		// The single kill gives 100 coins.
		Assert.Equal(100, GameData.Coins);
	}

	[Fact]
	public void CapturingTheFlagWinsAfterTheCountdown()
	{
		Multiplayer();
		// Log takes both the command output and the Debug lines, through the sinks GameTest sets,
		// so this checks that no exception was logged while joining.
		Assert.DoesNotContain("Exception", Log.ToString());
		Run("click Shoot", "wait 3", "click Shoot", "wait 3", "click Shoot", "wait 1");
		Assert.True(Find("CaptureButton").activeSelf);
		Tank.GetComponent<CannonShoot>().Kills = 1;
		Run("click CaptureButton");
		Assert.True(Flag.IsFlagCaptured);
		Assert.Same(Tank, Flag.FlagHolder);
		// A reset stops the win countdown, and a new start counts from 30 once.
		Run("wait 5");
		GameTime.Instance.ResetCountDown();
		Run("wait 2");
		Assert.Equal(30, GameTime.Instance.WinTime);
		GameTime.Instance.CallWinTimeCountDown();
		// 29 seconds after the restart the game is not over, and by 32 seconds it is, so the win
		// comes when WinTime's 30 seconds run out.
		Run("wait 29");
		Assert.False(MultiPlayerGlobalScene.IsGameOver);
		Run("wait 3");
		Assert.True(MultiPlayerGlobalScene.IsGameOver);
		Run("wait 1");
		Assert.Equal(100, GameData.Coins);
		Flag.Instance.ReturnFlag();
		// ReturnFlag puts the flag object back on its spawn point.
		Assert.Equal(Flag.Instance.FlagPosition.position, Flag.Instance.FlagObject.position);
	}

	[Fact]
	public void CamerasOrbitZoomPanAndFollow()
	{
		Campaign();
		var cam = Find<OrbitCameraMobile>("TankCamera");
		// Holding the pad right for one second turns the orbit camera by 5 to 15 degrees of yaw.
		Run("pad 1 0", "wait 1", "pad 0 0");
		Assert.InRange(cam.transform.eulerAngles.y, 5, 15);
		Run("click Zoom");
		Assert.True(cam.ZoomedIn);
		Run("pad 0 -1", "wait 10", "pad 0 0");
		// Ten seconds of pad down pitch the zoomed camera to its limit Max; precision 1 compares
		// to one decimal place.
		Assert.Equal(cam.Max, cam.transform.eulerAngles.x, 1);
		Run("mouse 1 0");
		// A mouse move of 1 turns SpectatorCamera's yaw by about one degree.
		Assert.Equal(1, Find("SpectatorCamera").transform.eulerAngles.y, 1);
		var map = Find<Camera>("MapCamera");
		Run("touch 600 300", "touch 500 300");
		// A one-finger drag of 100 px moves the map camera by 100 px times 10 world units per 720
		// px (twice orthographicSize 5 over Screen.height), about 1.389.
		Assert.Equal(100 * 5 / 720f * 2, map.transform.position.x, 3);
		Run("touch 600 300 700 300", "touch 550 300 750 300", "touch");
		// Two fingers spreading from 100 px apart to 200 px halve orthographicSize from 5 to 2.5,
		// and the empty touch command lifts them.
		Assert.Equal(2.5f, map.orthographicSize, 2);
		Assert.True(Find("FollowCamera").transform.position.z < -10 + 0.01f);
		Assert.Equal(Find("OverviewCamera").transform.rotation, Find("Compass").transform.rotation);
		// The overview camera both matches the compass rotation and looks straight at the tank.
		Assert.Equal(Quaternion.LookRotation(Tank.transform.position - Find("OverviewCamera").transform.position), Find("OverviewCamera").transform.rotation);
	}

	[Fact]
	public void HudBarsStatsPadAndOwnerObjects()
	{
		Campaign();
		var bar = Find<FloatingBar>("FloatingBar(Clone)");
		// The floating bar sits at the main camera's screen point for one unit above its target.
		Assert.Equal(Camera.main.WorldToScreenPoint(bar.Target.position + Vector3.up), bar.transform.position);
		Run("key KeypadEnter");
		// KeypadEnter posts a stats line, which is cleared within three seconds.
		Assert.Equal("Enemy tank spotted\n", Find<Text>("StatsText").text);
		Run("wait 3");
		Assert.Equal("", Find<Text>("StatsText").text);
		Run("touch 100 100", "touch 160 140", "touch 200 200", "wait 0.1");
		// The pad axis is the offset from where the finger began: (200,200) minus (100,100) gives
		// (100,100), whatever the middle point.
		Assert.Equal(new Vector2(100, 100), Find<MovePad>("MovePad").InputAxis);
		Run("touch", "wait 0.1");
		Assert.Equal(Vector2.zero, Find<MovePad>("MovePad").InputAxis);
		Assert.True(Find("TankHud").activeSelf);
		// Campaign shows the public view and hides the name plate and the owner view.
		Assert.False(Find("NamePlate").activeSelf);
		Assert.False(Find("OwnerView").activeSelf);
		Assert.True(Find("PublicView").activeSelf);
		// Putting the enemy at z = -60 is expected to hide its floating bar on the next frame.
		Find("EnemyTank1(Clone)").transform.position = new Vector3(0, 0, -60);
		Run("wait 0.1");
		Assert.False(bar.gameObject.activeSelf);
	}

	[Fact]
	public void SceneryScrollsAndSwitchesOff()
	{
		Campaign();
		// The water texture scrolls by 0.005 per second of play, compared to four decimal places.
		Assert.Equal(Time.time * 0.005f, Find<Renderer>("Water").material.GetTextureOffset("_MainTex").x, 4);
		Assert.Equal(2, Find<Renderer>("WaterBottom").material.GetTextureScale("_BumpMap").x);
		// The road tool is disabled in play, and road pieces carry no Rigidbody.
		Assert.False(Find<GSDRoad>("Road").enabled);
		Assert.Null(Find<Rigidbody>("RoadPiece"));
		Assert.Equal(3, Find<MeshCombiner>("Buildings").Renderer.Length);
	}

	[Fact]
	public void SoundFollowsSettings()
	{
		Campaign();
		GameSettings.GameVolume = 0.5f;
		// Sound set to true mutes the source, and GameVolume sets its volume, once a frame has
		// passed.
		GameSettings.Sound = true;
		Run("wait 0.1");
		var source = Find<AudioSource>("GameAudio");
		Assert.Equal(0.5f, source.volume);
		Assert.True(source.mute);
		var clip = new AudioClip { length = 2 };
		GameAudio.Instance.PlayAudio(clip, GameAudio.SoundPlayMode.PlayOneShot);
		Assert.Equal(1, source.oneShots);
		GameAudio.Instance.PlayAudio(clip, GameAudio.SoundPlayMode.PlayNormal);
		// A 2-second clip played normally counts as playing right after Play, because
		// AudioSource.isPlaying compares Time.time with the start time plus the clip length.
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void LeavingEndsTheMatchInEitherMode()
	{
		Campaign();
		Run("click Leave");
		// Assert.False on the tank checks that Leave destroyed it at once.
		Assert.False(Tank);
		Run("wait 4");
		Assert.True(Find<UIButton>("Menu").isEnabled);

		// Multiplayer loads the garage again inside the same test, so the second mode is played in
		// the same world.
		Multiplayer();
		Run("click Leave", "wait 6");
		// Leaving multiplayer disconnects from Photon and still shows the ScoreList.
		Assert.False(PhotonNetwork.connected);
		Assert.True(Find("ScoreList").activeSelf);
	}

	[Fact]
	public void TestSceneMakesAnOfflineRoom()
	{
		Load("Test");
		// The offline room appears between 4.9 and 5.1 seconds after Test loads.
		Run("wait 4.9");
		Assert.False(PhotonNetwork.inRoom);
		Run("wait 0.2");
		Assert.Equal("aaa", PhotonNetwork.room.name);
	}
}
