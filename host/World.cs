/*
 * Builds the game's scenes and prefabs in code: Setup stores the server address, points both data
 * paths at the data folder, defines three collision layers, builds every prefab, then registers
 * scene builders in build order. The helpers create GameObjects, UI widgets, colliders and bodies,
 * and fill fields by name or by declared order, as the inspector would. Prefabs are kept by name
 * in a dictionary that later builders read, so effects come before tanks, and tanks before the
 * scenes that list them. Every level name gets the same arena, which holds both the campaign and
 * the multiplayer setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: the layer table, the prefabs and the scenes in build order, built
/// in code with the inspector values a scene would hold. Art and sounds are blank placeholders.
/// </summary>
public static class World
{
	/// <summary>
	/// Tank colliders go on TankLayer, enemy colliders on EnemyLayer, and the scenery barrel's body
	/// on DamageLayer.
	/// </summary>
	public const int TankLayer = 8, EnemyLayer = 9, DamageLayer = 10;
	/// <summary>
	/// The index is the tank's slot: armour 100 + 50 * i gives T90 100 up to Abrams 250, in both
	/// the prefab and the garage entry.
	/// </summary>
	public static readonly string[] Tanks = { "T90", "M60", "Leopard2", "Abrams" };
	public static string Server;
	/// <summary>
	/// Filled by Prefab; builders read effects and shells from here, so an entry must exist before
	/// any builder that needs it runs.
	/// </summary>
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>Registers everything; data lives in dataDir and the data file is fetched from server.</summary>
	public static void Setup(string dataDir, string server)
	{
		Server = server;
		// Both paths name the same folder, so downloaded and saved data share it.
		Application.dataPath = Application.persistentDataPath = dataDir;
		Application.isMobilePlatform = true;
		LayerMask.Define("TankCollider", TankLayer);
		LayerMask.Define("Enemy", EnemyLayer);
		LayerMask.Define("DamageObject", DamageLayer);
		BuildPrefabs();
		// Earlier registrations are dropped, so the order below, starting with Downloader, is the
		// build order that scene index 0 refers to.
		SceneManager.ClearScenes();
		SceneManager.Register("Downloader", Downloader);
		SceneManager.Register("Startup", Startup);
		SceneManager.Register("Login", Login);
		SceneManager.Register("GarageMain", Garage);
		SceneManager.Register("Test", () => Go("Test").AddComponent<Test>());
		// Every name in Levels.Level maps to the same Level builder, so all levels get the same
		// arena.
		foreach (var level in Enum.GetNames(typeof(Levels.Level))) SceneManager.Register(level, Level);
	}

	#region Helpers
	public static GameObject Go(string name, GameObject parent = null, bool ui = false, float x = 0, float y = 0, float z = 0)
	{
		// UI objects get a RectTransform from creation, which MovePad later casts to.
		var g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		// Parenting with worldPositionStays false, then setting localPosition, makes x, y and z
		// relative to the parent.
		if (parent) g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}
	static T Ui<T>(GameObject parent, string name) where T : Component => Go(name, parent, true).AddComponent<T>();
	static GameObject Hidden(GameObject g) { g.SetActive(false); return g; }
	static UILabel Label(GameObject parent, string name, string text = "") { var l = Ui<UILabel>(parent, name); l.text = text; return l; }
	static Text Txt(GameObject parent, string name) => Ui<Text>(parent, name);
	static Image Img(GameObject parent, string name, string tag = "Untagged") { var i = Ui<Image>(parent, name); i.tag = tag; return i; }
	static UIInput Input(GameObject parent, string name) => Ui<UIInput>(parent, name);
	/// <summary>
	/// Names the target method by string, with fixed arguments given to it on each call.
	/// </summary>
	static EventDelegate Call(MonoBehaviour target, string method, params object[] args) => new EventDelegate(target, method, args);
	static UIButton Button(GameObject parent, string name, string text, params EventDelegate[] calls)
	{
		var b = Ui<UIButton>(parent, name);
		b.onClick.AddRange(calls);
		// The caption is a child named name + "Text"; Commands.Screen reads it as the button's
		// caption.
		Label(b.gameObject, name + "Text", text);
		return b;
	}
	static BoxCollider Box(GameObject g, float sx, float sy, float sz, int layer = 0)
	{
		var c = g.AddComponent<BoxCollider>();
		c.size = new Vector3(sx, sy, sz);
		// Box sets the whole object's layer too, 0 unless given.
		g.layer = layer;
		return c;
	}
	static Rigidbody Body(GameObject g, float drag, bool kinematic = false)
	{
		var rb = g.AddComponent<Rigidbody>();
		// Gravity is always off, so bodies move only through forces, drag and collisions.
		rb.drag = drag; rb.isKinematic = kinematic; rb.useGravity = false;
		return rb;
	}
	static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };
	/// <summary>Sets a serialized private field, as the inspector does.</summary>
	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	/// <summary>Fills the fields of a type in the order they are declared, as the inspector shows them.</summary>
	static void Fill<T>(object target, params T[] values)
	{
		// Only public fields of exactly type T count, in GetFields order; the i-th value goes to
		// the i-th such field, and more values than fields throw IndexOutOfRangeException.
		var fields = target.GetType().GetFields().Where(f => f.FieldType == typeof(T)).ToArray();
		for (int i = 0; i < values.Length; i++) fields[i].SetValue(target, values[i]);
	}
	/// <summary>
	/// Registering a name again replaces the stored prefab.
	/// </summary>
	static GameObject Prefab(string name, Func<GameObject> build) => prefabs[name] = Engine.Prefab(build);
	#endregion

	#region Prefabs
	static void BuildPrefabs()
	{
		// The effects are built before the tanks because the tank and level builders look them up
		// in prefabs; each is also registered in Resources under its own name.
		foreach (var fx in new[] { "Muzzle", "Explosion", "Spark", "HitBlast", "Wreck" }) Resources.Register(fx, Prefab(fx, () => Go(fx)));
		// Only the player's shell carries Projectile; EnemyShell is just a body and a collider.
		Prefab("Shell", () => { var g = Go("Shell"); Body(g, 0); Box(g, 0.3f, 0.3f, 0.6f); g.AddComponent<Projectile>(); return g; });
		Prefab("EnemyShell", () => { var g = Go("EnemyShell"); Body(g, 0); Box(g, 0.3f, 0.3f, 0.6f); return g; });
		Prefab("Music", () => { var g = Go("Music"); g.AddComponent<AudioSource>().clip = Clip("music", 120); return g; });
		Prefab("LoadingScreen", () => { var g = Go("LoadingScreen", null, true); Txt(g, "LoadingPercentage"); Img(g, "LoadingBar"); return g; });
		Prefab("Spinner", () => Go("SpinnerBar"));
		Prefab("FloatingBar", () =>
		{
			var g = Go("FloatingBar", null, true);
			var bar = g.AddComponent<FloatingBar>();
			bar.Name = Txt(g, "BarName"); bar.HealthBar = Ui<Slider>(g, "BarHealth"); bar.HealthText = Txt(g, "BarHealthText");
			return g;
		});
		Prefab("Pop", () => { var g = Go("Pop", null, true); g.AddComponent<UILabel>(); return g; });
		Prefab("ScoreRow", () =>
		{
			var g = Go("ScoreRow", null, true);
			var row = g.AddComponent<PlayerNameAndScore>();
			row.PlayerName = Label(g, "RowName"); row.Kills = Label(g, "RowKills"); row.Vehicle = Label(g, "RowTank"); row.Damage = Label(g, "RowDamage");
			return g;
		});
		for (int i = 0; i < Tanks.Length; i++)
		{
			// tier copies i because the lambda may run after the loop, when a captured loop
			// variable would read Tanks.Length and index past the array.
			int tier = i;
			Resources.Register(Tanks[i], Prefab(Tanks[i], () => PlayerTank(Tanks[tier], 100 + 50 * tier)));
		}
		for (int i = 1; i <= 4; i++)
		{
			int n = i;
			// Enemies are registered in Resources under an EnemyTankNew/ path but kept in prefabs
			// as EnemyTank1 to 4; armour 40 + 20 * n gives 60, 80, 100, 120.
			Resources.Register("EnemyTankNew/EnemyTank" + n, Prefab("EnemyTank" + n, () => EnemyTank("EnemyTank" + n, 40 + 20 * n)));
		}
	}

	static GameObject PlayerTank(string name, int armour)
	{
		var tank = Go(name);
		tank.tag = "Player";
		var rb = Body(tank, 1);
		rb.mass = 1000;
		tank.AddComponent<PhotonView>();
		// The collider sits on a child one unit up, on TankLayer, apart from the root body.
		Box(Go("TankCollider", tank, false, 0, 1, 0), 3, 2, 5, TankLayer);
		var turret = Go("Turret", tank, false, 0, 1.5f, 0);
		// Shots leave two units in front of the turret and turn with it; cannon, gun and crosshair
		// share this transform.
		var spawn = Go("BulletSpawn", turret, false, 0, 0, 2);
		turret.AddComponent<EnemyGlow>();
		var flagPoint = Go("FlagPoint", tank, false, 0, 3, 0);

		var cam = Go("TankCamera", tank, false, 0, 3, -8);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		var orbit = cam.AddComponent<OrbitCameraMobile>();
		orbit.Target = tank.transform; orbit.Distance = orbit.ZoomedOutDistance = 8; orbit.Height = 3;
		// Mask 1 << 0 selects the Default layer only; the camera starts 8 units behind and 3 up,
		// matching Distance and Height.
		orbit.Min = -10; orbit.Max = 40; orbit.Sensitivity = 1; orbit.Mask = 1 << 0;

		var hud = Go("TankHud", tank, true);
		var plate = Go("NamePlate", tank);
		var cannon = tank.AddComponent<CannonShoot>();
		// The M60 fires shells instead of the raycast.
		cannon.ShootRaycast = name != "M60"; cannon.ShootProjectiles = name == "M60"; cannon.nextFire = 3; cannon.Range = 100; cannon.LeastDamage = 20; cannon.MaxDamage = 40;
		cannon.BulletSpawn = spawn.transform; cannon.Turrent = turret.transform; cannon.Tank = rb; cannon.RecoilForce = 2000;
		cannon.Explosion = prefabs["Explosion"].transform; cannon.Projectile = prefabs["Shell"].GetComponent<Rigidbody>(); cannon.ShootPower = 60;
		cannon.progressbar = Img(hud, "CannonReload"); cannon.CrosshairReloadbar = Img(hud, "CrosshairReload"); cannon.CrosshairCentreReload = Img(hud, "CrosshairCentreReload");
		cannon.CannonButton = Ui<ETCButton>(hud, "CannonSelected"); cannon.GunButton = Ui<ETCButton>(hud, "GunSelected"); cannon.HitText = Txt(hud, "HitText");
		cannon.fireSoundClip = Clip("cannon", 1.5f); cannon.MetalImpactSound = Clip("impact", 0.8f);

		var gun = tank.AddComponent<Gun>();
		gun.Bulletspawn = gun.MuzzlePoint = spawn.transform; gun.Muzzle = prefabs["Muzzle"]; gun.Spark = prefabs["Spark"]; gun.HitBlast = prefabs["HitBlast"];
		gun.MaxBullets = 10; gun.ReloadTime = 2; gun.Range = 100; gun.NextFire = 0.1f; gun.Damage = 5;
		// The gun takes the cannon's GunButton, so one HUD button serves both weapons.
		gun.GunButton = cannon.GunButton; gun.ReloadTimeText = Txt(hud, "GunReloadText"); gun.fireSoundClip = Clip("gun", 0.2f);

		var cross = tank.AddComponent<CrossHair>();
		cross.BulletSpawn = spawn.transform;
		var health = tank.AddComponent<TankHealth>();
		health.CurrentArmor = armour; health.Explosion = prefabs["Explosion"].transform;
		var flag = tank.AddComponent<PlayerFlag>();
		flag.FlagPoint = flagPoint.transform;
		// The capture button calls PlayerFlag.Capture and starts hidden.
		flag.CaptureButton = Button(hud, "CaptureButton", "Capture", Call(flag, "Capture"));
		Hidden(flag.CaptureButton.gameObject);
		tank.AddComponent<HighlighterController>();
		var view = tank.AddComponent<CustomPhotonView>();
		view.ObjectsToSwitchOn = new List<Transform> { hud.transform, cam.transform };
		view.ObjectsToSwitchOff = new List<Transform> { plate.transform };
		return tank;
	}

	static GameObject EnemyTank(string name, int armour)
	{
		var root = Go(name);
		root.tag = "Enemy";
		root.AddComponent<PhotonView>();
		root.AddComponent<HighlighterController>();
		// Health, movement, sound and AI sit on the Body child, while the tag, PhotonView and
		// collider belong to root; movement gets root's transform so it moves the whole tank.
		var body = Go("Body", root);
		Box(Go("EnemyCollider", root, false, 0, 1, 0), 3, 2, 5, EnemyLayer);
		var turret = Go("EnemyTurret", body, false, 0, 1.5f, 0);
		// The barrel sits beside the turret and takes its yaw.
		var barrel = Go("EnemyBarrel", body, false, 0, 1.5f, 0);
		// Enemy shots leave two units along the barrel.
		var spawn = Go("EnemyBulletSpawn", barrel, false, 0, 0, 2);
		var health = body.AddComponent<EnemyHealth>();
		health.TankName = name; health.MaxArmour = armour;
		health.Destroyed = prefabs["Wreck"].transform; health.Explosion = prefabs["Explosion"].transform;
		var move = body.AddComponent<EnemyMovement>();
		move.TankTransform = root.transform;
		body.AddComponent<EnemySoundSystem>().ShootSound = Clip("enemy-shot", 1);
		var ai = body.AddComponent<EnemyAi>();
		ai.TurrentDaming = 3; ai.Range = 100; ai.Damage = 10; ai.ShootInterval = 3; ai.ShootForce = 60; ai.ShootRange = 40;
		// EnemyBarrel and Barrel both receive the same barrel transform.
		ai.EnemyTurrent = turret.transform; ai.EnemyBarrel = ai.Barrel = barrel.transform; ai.BulletSpawn = spawn.transform;
		ai.Bullet = prefabs["EnemyShell"].GetComponent<Rigidbody>(); ai.Muzzle = prefabs["Muzzle"].transform; ai.Explosion = prefabs["Explosion"].transform;
		ai.ShootRaycast = true;
		// The first type fires shells besides its raycast.
		ai.ShootProjectile = name == "EnemyTank1";
		return root;
	}
	#endregion

	#region Scenes
	static void Downloader()
	{
		var ui = Go("DownloadScreen", null, true);
		var d = ui.AddComponent<DataDownloader>();
		d.Percentage = Txt(ui, "Percentage"); d.Progressbar = Ui<Slider>(ui, "Progressbar"); d.Info = Txt(ui, "Info");
		// Built from Server, which Program may have set to the local LoginServer's address.
		d.DataLink = Server + "/" + LoginServer.DataFile;
	}

	static void Startup()
	{
		var ui = Go("StartupCanvas", null, true);
		var start = ui.AddComponent<StartUp>();
		start.NextScene = "Login";
		var intro = ui.AddComponent<LogoIntro>();
		// Sets LogoIntro's first two public Image fields, then its first public GameObject field
		// to the hidden "Loading..." label.
		Fill(intro, Img(ui, "FirstLogo"), Img(ui, "SecondLogo"));
		Fill(intro, Hidden(Label(ui, "StartupScreen", "Loading...").gameObject));
		Go("LoadingCircle").AddComponent<loadingCirlce>().Bar = prefabs["Spinner"].transform;
	}

	static void Login()
	{
		var ui = Go("LoginCanvas", null, true);
		var login = ui.AddComponent<LoginSystem>();
		login.AfterLoginScene = "GarageMain";
		// Both boxes start hidden; the tab buttons pass one of them to SwitchBox.
		login.LoginBox = Hidden(Go("LoginBox", ui, true));
		login.RegisterBox = Hidden(Go("RegisterBox", ui, true));
		login.Log_UsernameInput = Input(login.LoginBox, "LogUsername");
		login.Log_PasswordInput = Input(login.LoginBox, "LogPassword");
		Button(login.LoginBox, "Login", "Login", Call(login, "Login"));
		login.Reg_UsernameInput = Input(login.RegisterBox, "RegUsername");
		login.Reg_EmailInput = Input(login.RegisterBox, "RegEmail");
		login.Reg_PasswordInput = Input(login.RegisterBox, "RegPassword");
		login.Reg_RepasswordInput = Input(login.RegisterBox, "RegRepassword");
		Button(login.RegisterBox, "Register", "Register", Call(login, "Register"));
		login.Log_Button = Button(ui, "LoginTab", "Login", Call(login, "SwitchBox", login.LoginBox));
		login.Reg_Button = Button(ui, "RegisterTab", "Register", Call(login, "SwitchBox", login.RegisterBox));
		Button(ui, "Offline", "Play offline", Call(login, "offlinemode"));
		Button(ui, "PlayOn", "Play", Call(login, "GO"));
		login.Sp_MessageBox = Ui<UISprite>(ui, "MessageBox");
		login.Label_Message = Label(login.Sp_MessageBox.gameObject, "Message");
	}

	static MainMenu Menu(GameObject parent, string name)
	{
		var g = Go(name, parent, true);
		// Each menu panel gets an Animator beside its MainMenu.
		g.AddComponent<Animator>();
		return g.AddComponent<MainMenu>();
	}

	static void Garage()
	{
		var manager = Go("Manager").AddComponent<Manager>();
		manager.MusicPrefab = prefabs["Music"];
		manager.LoadingPrefab = prefabs["LoadingScreen"];

		var ui = Go("MenuCanvas", null, true);
		var menus = ui.AddComponent<MainMenuManager>();
		// The main panel is both the root menu and the current one at start.
		menus.Main = menus.current = Menu(ui, "MainPanel");
		MainMenu garageMenu = Menu(ui, "GaragePanel"), shopMenu = Menu(ui, "ShopPanel"), modesMenu = Menu(ui, "ModesPanel"), levelsMenu = Menu(ui, "LevelsPanel");
		menus.CreditsWindow = Hidden(Label(ui, "CreditsWindow", "Credits: made with Unity, Photon and NGUI").gameObject);
		var main = menus.Main.gameObject;
		Button(main, "GarageButton", "Garage", Call(menus, "SetMenu", garageMenu));
		Button(main, "ShopButton", "Shop", Call(menus, "SetMenu", shopMenu));
		Button(main, "PlayButton", "Play", Call(menus, "SetMenu", modesMenu));
		Button(main, "CreditsButton", "Credits", Call(menus, "ShowCredits"));
		Button(ui, "BackButton", "Back", Call(menus, "BackButton"));

		// Each product id names its button, labels it and is passed to Buy.
		var shop = menus.Shop = shopMenu.gameObject.AddComponent<Shop>();
		foreach (var product in new[] { "starterpack_coins", "premiumpack_cash", "level_hell", "remove_ads" })
			Button(shopMenu.gameObject, "Buy_" + product, product, Call(shop, "Buy", product));
		var box = Go("MessageBoxHolder", ui, true).AddComponent<MessageBox>();
		box.Box = Hidden(Go("MessagePanel", box.gameObject, true));
		box.MessageText = Label(box.Box, "MessageText");
		// The button's label is kept so MessageBox can change its text;
		// GetComponentInChildren(true) finds it though the panel is hidden.
		box.ButtonText = Button(box.Box, "MessageButton", "", Call(box, "Close")).GetComponentInChildren<UILabel>(true);

		// The garage's Battle button opens the modes menu, as the main Play button does.
		Garage(garageMenu.gameObject).BattleButton = Button(garageMenu.gameObject, "BattleButton", "Battle", Call(menus, "SetMenu", modesMenu));

		var modes = modesMenu.gameObject.AddComponent<GameModes>();
		// Delegates run in the order given: the mode is chosen first, then the levels menu opens.
		Button(modesMenu.gameObject, "Campaign", "Campaign", Call(modes, "PlayCampaign"), Call(menus, "SetMenu", levelsMenu));
		Button(modesMenu.gameObject, "Multiplayer", "Multiplayer", Call(modes, "PlayMultiplayer"), Call(menus, "SetMenu", levelsMenu));
		// One loader label is shared by every LoadLevel.
		var loader = Label(ui, "Loader", "Loading level...").gameObject;
		foreach (var level in Enum.GetNames(typeof(Levels.Level)))
		{
			// Each level name gets its own LoadLevel object and a button of the same name.
			var load = Go(level + "Loader", levelsMenu.gameObject).AddComponent<LoadLevel>();
			load.Scene = level; load.Loader = loader;
			Button(levelsMenu.gameObject, level, level, Call(load, "Load"));
		}
	}

	static Garage Garage(GameObject panel)
	{
		var garage = panel.AddComponent<Garage>();
		// Thirteen names become Tank* labels and fill Garage's public UILabel fields in GetFields
		// order, so this order must follow the field order.
		var labels = new[] { "Country", "Name", "Tier", "Armour", "Speed", "TurretSpeed", "CannonShootPower", "CannonReloadTime", "GunShootPower", "GunReloadTime", "GunCapacity", "CashPriceLabel", "CoinPriceLabel" };
		Fill(garage, labels.Select(l => Label(panel, "Tank" + l)).ToArray());
		garage.TierIBox = Go("TierIBox", panel, true);
		garage.TierIIBox = Hidden(Go("TierIIBox", panel, true));
		garage.TierIIIBox = Hidden(Go("TierIIIBox", panel, true));
		garage.TierIButton = Button(panel, "TierI", "Tier I", Call(garage, "SetTierI"));
		garage.TierIIButton = Button(panel, "TierII", "Tier II", Call(garage, "SetTierII"));
		garage.TierIIIButton = Button(panel, "TierIII", "Tier III", Call(garage, "SetTierIII"));
		garage.InfoBox = Hidden(Label(panel, "InfoBox", "Tank details").gameObject);
		// Info opens the info box and turns the battle button off; Close undoes both.
		Button(panel, "Info", "Info", Call(garage, "SetInfoBox"), Call(garage, "SetBattleButtonOFF"));
		Button(garage.InfoBox, "CloseInfo", "Close", Call(garage, "CloseInfoBox"), Call(garage, "SetBattleButtonOn"));
		garage.BuyHub = Go("BuyHub", panel, true);
		Button(garage.BuyHub, "BuyWithCoins", "Buy (coins)", Call(garage, "OnBuyWithCoins"));
		Button(garage.BuyHub, "BuyWithCash", "Buy (cash)", Call(garage, "OnBuyWithCash"));
		var equip = Button(panel, "EquipButton", "", Call(garage, "OnEquipButton"));
		garage.EquipButton = equip.gameObject;
		garage.EquipButtonLabel = equip.GetComponentInChildren<UILabel>(true);
		garage.MessageBox = Hidden(Label(panel, "NotEnoughMoney", "Not enough money").gameObject);
		Button(garage.MessageBox, "CloseNotEnoughMoney", "OK", Call(garage, "CloseMessage"));

		var holder = Go("Tanks", panel);
		var boxes = new[] { garage.TierIBox, garage.TierIBox, garage.TierIIBox, garage.TierIIIBox };
		var countries = new[] { "Russia", "USA", "Germany", "USA" };
		for (int i = 0; i < Tanks.Length; i++)
		{
			var t = Go(Tanks[i], holder).AddComponent<Tank>();
			// Tier is Math.Max(1, i), giving 1, 1, 2, 3; armour 100 + 50 * i matches the prefab
			// built for the same tank.
			t.Tankname = Tanks[i]; t.Country = countries[i]; t.Tier = Math.Max(1, i); t.Armour = 100 + 50 * i; t.Speed = 40 + 5 * i;
			t.TurretRotationSpeed = 20; t.CannonShootPower = 60; t.CannonReloadTime = 3; t.GunShootPower = 5; t.GunReloadTime = 2; t.GunCapacity = 10;
			// Prices grow with the index: T90 costs 0 coins and 0 cash, Abrams 15000 coins and 30
			// cash.
			t.PriceInCoins = 5000 * i; t.PriceInCash = 10 * i;
			t.TankObject = Hidden(Go(Tanks[i] + "Model", t.gameObject));
			Button(boxes[i], Tanks[i] + "Button", Tanks[i], Call(garage, "SwitchTank", t));
			// Only the first tank, T90, is handed to CurrentTank.
			if (i == 0) Go("CurrentTank", panel).AddComponent<CurrentTank>().T90 = t.transform;
		}
		return garage;
	}

	static void Level()
	{
		var hud = Go("HUD", null, true);
		var manager = Go("GameManager").AddComponent<GameManager>();
		var over = manager.GameOverScreen = Go("GameOverScreen", hud, true).AddComponent<GameOverScreen>();
		over.KillsText = Label(over.gameObject, "KillsText"); over.CoinsEarnedText = Label(over.gameObject, "CoinsEarnedText"); over.CashEarnedText = Label(over.gameObject, "CashEarnedText");
		over.PlayAgain = Button(over.gameObject, "PlayAgain", "Play again", Call(manager, "PlayAgain"));
		over.Menu = Button(over.gameObject, "Menu", "Menu", Call(manager, "Return"));
		manager.Xpwindow = Go("XpWindow", hud, true).AddComponent<XpWindow>();
		manager.Xpwindow.XpText = Label(manager.Xpwindow.gameObject, "XpText");
		manager.Crosshair = Go("Crosshairs", hud, true);
		Img(manager.Crosshair, "CrosshairStationary", "CrosshairStationary");
		Img(manager.Crosshair, "CrosshairMoving", "CrosshairMoving");
		// The sight is a kinematic body 1.5 up and 2 ahead under the crosshairs and serves as its
		// own bullet spawn; its camera is set in Scenery.
		var sight = Go("BarrelSight", manager.Crosshair, false, 0, 1.5f, 2).AddComponent<crosshair>();
		Body(sight.gameObject, 0, true);
		sight.bulletspawn = sight.transform; sight.Damp = 0.1f;
		manager.MiniMap = Go("MiniMap", hud, true);
		manager.SettingsButton = Go("Settings", hud, true);
		var settings = manager.SettingsButton.AddComponent<InGameSettings>();
		Button(manager.SettingsButton, "Leave", "Leave match", Call(settings, "LeaveGame"));

		var controls = Go("TankControls", hud, true).AddComponent<TankControls>();
		var c = controls.gameObject;
		controls.CrosshairIn = Img(c, "CrosshairIn"); controls.ReloadTimeText = Txt(c, "ReloadTimeText");
		controls.SetCannonButton = Ui<Button>(c, "SetCannon"); controls.SetGunButton = Ui<Button>(c, "SetGun");
		controls.ShootCannonButton = Ui<ETCButton>(c, "Shoot"); controls.ShootGunButton = Ui<ETCButton>(c, "GunShoot");
		controls.CameraZoomButton = Ui<ETCButton>(c, "Zoom"); controls.Touchpad = Ui<ETCTouchPad>(c, "Touchpad");

		var time = Go("GameTime").AddComponent<GameTime>();
		time.gameObject.AddComponent<PhotonView>();
		time.Waiter = Hidden(Label(hud, "Waiter", "Waiting for players...").gameObject);
		time.CountDownTimer = Go("CountDownTimer", hud, true);
		time.CountDownText = Txt(time.CountDownTimer, "CountDownText");
		time.PlayerCountText = Txt(time.Waiter, "PlayerCountText"); time.TimeElapsedText = Txt(time.Waiter, "TimeElapsedText");
		time.countdowntime = 5; time.WinTime = 30;

		// This origin point is the campaign spawn, and Scenery aims the spectator and follow
		// cameras at it.
		var spawn = Go("SpawnPoint", null, false, 0, 0, 0);
		var campaign = manager.Campaign = Go("Campaign");
		var spawner = Go("CampaignTankSpawner", campaign).AddComponent<CampaignTankSpawner>();
		spawner.SpawnPoint = spawn.transform;
		var enemies = Go("EnemySpawnManager", campaign).AddComponent<EnemySpawnManager>();
		enemies.Campaignmanager = manager;
		// The one enemy spawn lies 60 units along z from the player spawn.
		enemies.SpawnPoints = new[] { Go("EnemySpawn", campaign, false, 0, 0, 60).transform };
		// All four enemy prefabs are offered, EnemyTank1 first.
		enemies.Enemies = Enumerable.Range(1, 4).Select(i => prefabs["EnemyTank" + i]).ToList();
		enemies.SpawnedEnemy = new List<GameObject>();

		var multi = manager.Multiplayer = Go("Multiplayer");
		var global = multi.AddComponent<MultiPlayerGlobalScene>();
		global.GameCrosshairs = manager.Crosshair; global.MiniMap = manager.MiniMap; global.SettingButton = manager.SettingsButton; global.CountDownTimer = time.CountDownTimer;
		global.ScoreList = Hidden(Go("ScoreList", hud, true));
		global.Container = Ui<UIGrid>(global.ScoreList, "ScoreGrid");
		global.PlayerNameAndScoreHolder = prefabs["ScoreRow"];
		Button(global.ScoreList, "ScoreMenu", "Menu", Call(manager, "Return"));
		// The spawn points face each other, with the barrel between them.
		var spawnB = Go("SpawnB", multi, false, 0, 0, 24);
		// SpawnA at z 0 faces +z and SpawnB at z 24 is turned 180 degrees; OtherDevices skips the
		// point nearest the local tank, so with two points the remote tank gets the other.
		spawnB.transform.rotation = Quaternion.Euler(0, 180, 0);
		Go("MultiplayerTankSpawner", multi).AddComponent<MultiplayerTankSpawner>().SpawnPoints = new[] { Go("SpawnA", multi).transform, spawnB.transform };
		Go("NetworkPlayerObject", multi).AddComponent<NetworkPlayerObject>();
		Go("OtherDevices", multi).AddComponent<OtherDevices>();
		// The zone lies flat on the ground behind each spawn point, where recoil carries the tank;
		// shells fly over it.
		var flagBase = manager.FlagBase = Go("FlagBase", null, false, 0, 0, -10);
		// The first trigger is centred on FlagBase at world z -10, ten units behind SpawnA.
		Box(flagBase, 30, 1, 6).isTrigger = true;
		var farZone = Box(flagBase, 30, 1, 6);
		// The second centre lies 44 along local z, at world z 34, ten units behind SpawnB at 24;
		// both triggers share one FlagBase and one Flag.
		farZone.isTrigger = true; farZone.center = new Vector3(0, 0, 44);
		var flag = flagBase.AddComponent<Flag>();
		flag.FlagPosition = Go("FlagPole", flagBase, false, 0, 3, 0).transform;
		flag.FlagObject = Go("FlagCloth", flag.FlagPosition.gameObject).transform;
		flag.flag = flag.FlagObject.gameObject;

		var bars = Go("FloatingBars", hud, true).AddComponent<FloatingBarManager>();
		// Each manager uses its own object as the canvas parent.
		bars.ParentCanvas = bars.gameObject; bars.FloatingPrefab = prefabs["FloatingBar"];
		var pops = Go("Pops", hud, true).AddComponent<PopManager>();
		pops.ParentCanvas = pops.gameObject; pops.PopPrefab = prefabs["Pop"];
		var stats = Go("GameStats", hud, true).AddComponent<GameStatsText>();
		stats.StatsText = Txt(stats.gameObject, "StatsText"); stats.TimeToWait = 3; stats.TextT = "Enemy tank spotted";
		var pad = Go("MovePad", hud, true).AddComponent<MovePad>();
		// The touch area is the pad's own RectTransform, which Go created because ui is true.
		pad.TouchArea = (RectTransform)pad.transform; pad.TouchImage = Img(pad.gameObject, "MovePadImage");
		Go("GameAudio").AddComponent<GameAudio>();
		var view = Go("ViewSwitch").AddComponent<CustomNetworkView>();
		view.MyViewObjects = new[] { Go("OwnerView", view.gameObject) };
		view.PublicViewObjects = new[] { Go("PublicView", view.gameObject) };
		// Scenery needs the campaign spawn and the barrel sight made above.
		Scenery(spawn.transform, sight);
	}

	static void Scenery(Transform spawn, crosshair sight)
	{
		Go("Water").AddComponent<MeshRenderer>().gameObject.AddComponent<RealisticWater>();
		Go("WaterBottom").AddComponent<MeshRenderer>().gameObject.AddComponent<RealisticWater_Bottom>();
		var tree = Go("Tree", null, false, 0, 1, -5);
		// The tree is a kinematic body with a 1 by 4 by 1 box, five units behind the spawn.
		Body(tree, 0.5f, true);
		Box(tree, 1, 4, 1);
		tree.AddComponent<Tree>();
		var barrel = Go("Barrel", null, false, 0, 1, 10);
		// The barrel at z 10 stands between SpawnA at 0 and SpawnB at 24; its damageable part is
		// the DamageLayer child with 30 health.
		barrel.tag = "DamageObject";
		var barrelBody = Go("BarrelBody", barrel);
		Box(barrelBody, 1, 2, 1, DamageLayer);
		var damage = barrelBody.AddComponent<DamageObject>();
		damage.Health = 30; damage.Explosion = prefabs["Explosion"]; damage.Destroyed = prefabs["Wreck"];
		var road = Go("Road");
		road.AddComponent<GSDRoad>();
		var piece = Go("RoadPiece", road);
		piece.AddComponent<Rigidbody>();
		piece.AddComponent<GSDRigidBody>();
		var combined = Go("Buildings").AddComponent<MeshCombiner>();
		for (int i = 0; i < 3; i++) Go("Building" + i, combined.gameObject).AddComponent<MeshRenderer>();

		var overview = Go("OverviewCamera", null, false, 0, 30, -30);
		overview.AddComponent<Camera>();
		overview.AddComponent<LookAtPlayer>();
		// The sight uses the overview camera as its MainCamera.
		sight.MainCamera = overview.GetComponent<Camera>();
		var map = Go("MapCamera", null, false, 0, 50, 0);
		map.AddComponent<Camera>().orthographic = true;
		map.AddComponent<TouchCamera>();
		var spectator = Go("SpectatorCamera");
		spectator.AddComponent<Camera>();
		var orbit = spectator.AddComponent<OrbitCamera>();
		// The spectator camera orbits the spawn point about the Y axis, clamped between -20 and
		// 60.
		orbit.target = spawn; orbit.Height = 2; orbit.Sensitivity = 50; orbit.Clamp = true; orbit.axis = OrbitCamera.Axis.YAxis; orbit.Min = -20; orbit.Max = 60;
		var follow = Go("FollowCamera", null, false, 0, 10, -20).AddComponent<CustomSmoothFollow>();
		// The float literals matter: FieldInfo.SetValue does not convert a boxed int into a float
		// field, so 10 instead of 10f would throw ArgumentException.
		Set(follow, "Target", spawn); Set(follow, "Distance", 10f); Set(follow, "Height", 5f); Set(follow, "HeightDamping", 2f);
		var compass = Go("Compass").AddComponent<followRotation>();
		compass.Target = overview.transform; compass.Object = compass.transform;
		Go("Signpost").AddComponent<LockingRotation>().AxisToLock = LockingRotation.LockAxis.Zaxis;
	}
	#endregion
}
