/*
 * Runs the game headless from a console: Main picks a data folder, starts a local LoginServer only
 * when GAME_SERVER is unset, builds the world and loads a scene. Debug output is routed into
 * Commands.Log, which collapses runs of identical lines. Commands turns each typed line into
 * simulated input followed by engine frames, or prints what is on screen. Every frame batch ends
 * with Flush, so a repeat count never spans two commands.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: serves the login server, builds the world, loads the first scene (or the one named)
/// and plays typed commands, one a line, printing what the game logs.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// GAME_DATA overrides the folder; otherwise data sits in a "data" folder next to the
		// executable.
		string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data");
		Directory.CreateDirectory(data);
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		// The local server exists only when no external server is named; `using var` keeps it
		// alive until Main returns, so it serves the whole session.
		using var login = string.IsNullOrEmpty(server) ? new LoginServer(Path.Combine(data, "accounts.json")) : null;
		// The variable is rewritten with the local address so later readers of GAME_SERVER see the
		// same server that World.Setup is given.
		if (login != null) Environment.SetEnvironmentVariable("GAME_SERVER", server = login.Address);
		// Set before World.Setup, so lines logged while prefabs are built already go through the
		// repeat collapsing.
		Debug.sink = Commands.Log;
		World.Setup(data, server);
		// A first argument picks a scene by name; otherwise index 0, the first scene World.Setup
		// registers.
		if (args.Length > 0) SceneManager.LoadSceneAsync(args[0]); else SceneManager.LoadSceneAsync(0);
		// One frame is stepped before the active scene's name is printed.
		Commands.Frames(1);
		Console.WriteLine("scene " + SceneManager.GetActiveScene().name + " loaded; type commands (see README), 'quit' ends");
		string line;
		// Stops at end of input, when ReadLine returns null, or when Execute returns false.
		while ((line = Console.ReadLine()) != null && Commands.Execute(line)) { }
		return 0;
	}
}

/// <summary>The typed commands: each taps, types or waits as a player would, then runs frames.</summary>
public static class Commands
{
	public static TextWriter Out = Console.Out;
	/// <summary>Real milliseconds a frame, so that downloads in the background can keep up.</summary>
	public static int SleepMs = 1;
	/// <summary>
	/// last holds the line that new ones are compared with, and repeats counts its unprinted
	/// copies; a null last means nothing is pending.
	/// </summary>
	static string last;
	static int repeats;

	public static void Log(string line)
	{
		// Example: three identical lines in a row print once, and Flush then adds "(the line above
		// 2 more times)".
		if (line == last) { repeats++; return; }
		Flush();
		Out.WriteLine(last = line);
	}

	static void Flush()
	{
		if (repeats > 0) Out.WriteLine("  (the line above " + repeats + " more times)");
		repeats = 0;
		// Clearing last makes the same line print again after a flush instead of being counted.
		last = null;
	}

	public static void Frames(int n)
	{
		// Flush runs once after the whole batch, so repeat counts stay with the command that
		// caused them.
		for (int i = 0; i < n; i++) { Engine.Step(); if (SleepMs > 0) Thread.Sleep(SleepMs); }
		Flush();
	}

	/// <summary>Active and not inside a closed menu, which stands off screen.</summary>
	static bool Visible(GameObject g) => g.activeInHierarchy && g.GetComponentsInParent<MainMenu>().All(m => m.IsOpen);

	/// <summary>
	/// Returns null when neither GameObject.Find nor the scan over Engine.Objects() finds the name.
	/// </summary>
	static GameObject Find(string name) => GameObject.Find(name) ?? Engine.Objects().FirstOrDefault(g => g.name == name);
	/// <summary>
	/// Invariant culture, so "0.5" parses the same on any machine locale.
	/// </summary>
	static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

	/// <summary>Runs one command; false once the game should end.</summary>
	public static bool Execute(string line)
	{
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank and "#" lines are skipped without an echo, so command scripts can carry comments.
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		Out.WriteLine("> " + line.Trim());
		try
		{
			switch (words[0])
			{
				// Seconds become frames: with a frame time of 0.02, "wait 1.5" runs 75 frames.
				case "wait": Frames((int)Math.Round(F(words[1]) / Engine.FrameTime)); break;
				case "click": Click(words[1]); break;
				// The line is split again into at most three parts so the text keeps its inner
				// spaces: "type LogUsername a b" sets "a b", and no text sets "".
				case "type":
					(Find(words[1])?.GetComponent<UIInput>() ?? throw new ArgumentException("no input " + words[1])).value = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(2) ?? "";
					Frames(1);
					break;
				case "key":
					// An unknown key name makes Enum.Parse throw ArgumentException, which the
					// catch below reports.
					Input.PressKey(words[1].ToUpper() == "ESC" ? KeyCode.Escape : Enum.Parse<KeyCode>(words[1], true));
					Frames(2);
					break;
				case "pad":
					// First throws InvalidOperationException when no touchpad exists at all.
					var pad = UnityEngine.Object.FindObjectOfType<ETCTouchPad>() ?? Engine.Objects().Select(g => g.GetComponent<ETCTouchPad>()).First(p => p != null);
					pad.axisX.axisValue = F(words[1]); pad.axisY.axisValue = F(words[2]);
					Frames(1);
					break;
				case "mouse": Input.SetAxis("Mouse X", F(words[1])); Input.SetAxis("Mouse Y", F(words[2])); Frames(1); break;
				case "touch":
					// Numbers are read as x y pairs; an odd last number is ignored, and a bare
					// "touch" sets no touches.
					Input.SetTouches(Enumerable.Range(0, (words.Length - 1) / 2).Select(i => new Vector2(F(words[1 + 2 * i]), F(words[2 + 2 * i]))).ToArray());
					Frames(1);
					break;
				case "join": PhotonNetwork.AddRemotePlayer(words[1], words[2]); Frames(1); break;
				case "screen": Screen(); break;
				case "show": Show(Find(words[1])); break;
				case "quit": return false;
				default: Out.WriteLine("unknown command; see README"); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is NullReferenceException || e is InvalidOperationException)
		{
			// Missing arguments arrive as IndexOutOfRangeException and bad numbers as
			// FormatException; exception types not listed leave the command loop.
			Out.WriteLine("can't: " + e.Message);
		}
		// Checked after every command, so a quit from inside the game ends the loop like "quit".
		if (Application.quitRequested) { Out.WriteLine("the game quit"); return false; }
		return true;
	}

	static void Click(string name)
	{
		// Only visible objects count, so a same-named button in a closed menu is never clicked.
		var g = Engine.Objects().FirstOrDefault(o => o.name == name && Visible(o));
		if (g == null) { Out.WriteLine("no button " + name + " on screen"); return; }
		bool done;
		// Tried in order ETCButton, uGUI Button, UIButton; with none of them the UIButton call
		// hits null and Execute reports it.
		if (g.GetComponent<ETCButton>() is ETCButton etc)
		{
			// Down, held and up happen on successive frames; done stays true only if all three
			// succeed.
			done = etc.Down(); Frames(1);
			done &= etc.Pressed(); Frames(1);
			done &= etc.Up();
		}
		else if (g.GetComponent<Button>() is Button b) { b.onClick.Invoke(); done = true; }
		else done = g.GetComponent<UIButton>().Click();
		Out.WriteLine(done ? "clicked " + name : name + " is disabled");
		Frames(1);
	}

	static void Screen()
	{
		var scene = SceneManager.GetActiveScene().name;
		Out.WriteLine("scene: " + scene + (PhotonNetwork.inRoom ? "; room " + PhotonNetwork.room.name + " with " + PhotonNetwork.room.playerCount + " player(s)" + (PhotonNetwork.room.open ? "" : ", closed") : PhotonNetwork.connected ? "; connected" : ""));
		var menus = Engine.Objects().Select(g => g.GetComponent<MainMenu>()).Where(m => m != null && m.IsOpen).Select(m => m.name);
		if (menus.Any()) Out.WriteLine("open menus: " + string.Join(", ", menus));
		// Each visible object prints as its first matching kind; labels under a UIButton are
		// skipped because the button line already shows their text.
		foreach (var g in Engine.Objects().Where(Visible))
		{
			string caption = g.GetComponentInChildren<UILabel>()?.text;
			if (g.GetComponent<UIButton>() is UIButton ub) Out.WriteLine("  button " + g.name + (ub.isEnabled ? "" : " (disabled)") + ": " + caption);
			else if (g.GetComponent<ETCButton>() is ETCButton eb) Out.WriteLine("  button " + g.name + (eb.activated ? "" : " (off)"));
			else if (g.GetComponent<Button>() != null) Out.WriteLine("  button " + g.name);
			else if (g.GetComponent<UILabel>() is UILabel l && g.transform.parent?.GetComponent<UIButton>() == null) Out.WriteLine("  label " + g.name + ": " + l.text + (l.color == Color.white ? "" : " (" + l.color + ")"));
			else if (g.GetComponent<Text>() is Text t && t.text != "") Out.WriteLine("  text " + g.name + ": " + t.text.Replace("\n", " | "));
			else if (g.GetComponent<UIInput>() is UIInput i) Out.WriteLine("  input " + g.name + ": " + (i.inputType == UIInput.InputType.Password ? new string('*', i.value.Length) : i.value));
			else if (g.GetComponent<Slider>() is Slider s) Out.WriteLine("  slider " + g.name + ": " + s.value);
			else if (g.GetComponent<UISprite>() is UISprite sp) Out.WriteLine("  box " + g.name + " (" + sp.color + ")");
		}
	}

	static void Show(GameObject g)
	{
		Out.WriteLine(g.name + (g.activeInHierarchy ? "" : " (inactive)") + " at " + g.transform.position + " facing " + g.transform.eulerAngles + " tag " + g.tag + (g.transform.parent ? " in " + g.transform.parent.name : ""));
		foreach (var c in g.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			// Properties declared on Component itself are left out, since IsSubclassOf is false
			// for Component; only those of its subclasses and all public fields show.
			var values = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Value(f.GetValue(c)))
				.Concat(c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.DeclaringType.IsSubclassOf(typeof(Component)) && p.GetIndexParameters().Length == 0).Select(p => p.Name + "=" + Value(p.GetValue(c))));
			Out.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", values));
		}
	}

	/// <summary>
	/// Case order matters: strings come before IEnumerable so they are not listed char by char,
	/// destroyed Unity objects test false and print null, and collections recurse.
	/// </summary>
	static string Value(object v) => v switch
	{
		null => "null",
		UnityEngine.Object o => o ? o.name : "null",
		string s => "\"" + s + "\"",
		float f => f.ToString("0.###"),
		ETCAxis a => a.axisValue.ToString("0.##"),
		IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]",
		_ => v.ToString()
	};
}
