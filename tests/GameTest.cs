using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Builds the host's world afresh for each test, with its own save folder, and plays it by the
/// host's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly string serverDir = Directory.CreateTempSubdirectory("tank-server").FullName;
	protected static readonly LoginServer Server = new LoginServer(Path.Combine(serverDir, "accounts.json"));
	protected readonly string Dir = Directory.CreateTempSubdirectory("tank-test").FullName;
	protected readonly StringWriter Log = new StringWriter();

	protected GameTest()
	{
		SynchronizationContext.SetSynchronizationContext(null);
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		Environment.SetEnvironmentVariable("GAME_SERVER", Server.Address);
		Commands.Out = Log;
		Commands.SleepMs = 0;
		Debug.sink = Commands.Log;
		GameData.Coins = GameData.Cash = GameData.PlayerXp = 0;
		GameData.username = null;
		GameData.SelectedTank = "T90";
		GameData.BoughtTanks = new List<string> { "T90" };
		GameData.BoughtLevels = new List<string>();
		GameSettings.GameVolume = 1;
		GameSettings.Sound = GameSettings.InvertAxis = false;
		GameModes.Campaign = GameModes.Multiplayer = false;
		Flag.IsFlagCaptured = false;
		Application.quitRequested = false;
		UnityEngine.Purchasing.UnityPurchasing.approveForTest = false;
		World.Setup(Dir, Server.Address);
	}

	public void Dispose() => Directory.Delete(Dir, true);

	protected static void Load(string scene)
	{
		SceneManager.LoadSceneAsync(scene);
		Engine.Step();
	}

	protected static void Run(params string[] commands)
	{
		foreach (var c in commands) Commands.Execute(c);
	}

	/// <summary>Runs frames in real time until the condition holds, for work done in the background.</summary>
	protected static void Until(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++) { Engine.Step(); Thread.Sleep(10); }
	}

	protected static GameObject Find(string name) => GameObject.Find(name) ?? Engine.Objects().FirstOrDefault(g => g.name == name);
	protected static T Find<T>(string name) => Find(name).GetComponent<T>();
	protected static string Text(string name) => Find<UILabel>(name).text;
	protected static string Scene => SceneManager.GetActiveScene().name;
	protected static GameObject Tank => Find("T90(Clone)");

	protected static void Garage()
	{
		Load("GarageMain");
		Run("wait 0.1");
	}

	/// <summary>From the menu into a campaign on Airport, past the countdown.</summary>
	protected static void Campaign()
	{
		Garage();
		Run("click PlayButton", "click Campaign", "click Airport", "wait 4");
	}

	/// <summary>From the menu into a multiplayer room on Airport, a second player joined and spawned.</summary>
	protected static void Multiplayer()
	{
		Garage();
		Run("click PlayButton", "click Multiplayer", "click Airport", "wait 1", "join bob Abrams", "wait 11");
	}
}
