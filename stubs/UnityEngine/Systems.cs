// Stand-in for Unity's services (UnityEngine, UnityEngine.SceneManagement, UnityEngine.Networking):
// input set from outside, Application, PlayerPrefs kept in a file, Debug, Time, scenes built by
// registered builders, Resources, WWW over HttpClient, audio and renderer state. Not Unity: nothing
// is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Only these keys exist, and their numbers differ from Unity's, where KeyCode.A is 97 and
	/// Space is 32.
	/// </summary>
	public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Return, Escape, KeypadEnter }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), release = new HashSet<KeyCode>();
		static HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static List<Touch> fingers = new List<Touch>();
		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetMouseButton(int button) => buttons.Contains(button);
		public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
		public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);
		/// <summary>
		/// An axis that was never set reads 0 here; Unity throws an ArgumentException for an axis
		/// name not defined in its input settings.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static int touchCount => fingers.Count;
		public static Touch[] touches => fingers.ToArray();
		public static Touch GetTouch(int index) => fingers[index];

		/// <summary>A key goes down this frame and up the next.</summary>
		public static void PressKey(KeyCode key) { held.Add(key); down.Add(key); release.Add(key); }
		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed && buttons.Add(button)) buttonsDown.Add(button);
			if (!pressed && buttons.Remove(button)) buttonsUp.Add(button);
		}
		/// <summary>An axis holds its value for one frame.</summary>
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		/// <summary>Puts fingers at these points (new ones begin, others move); no points lifts them all.</summary>
		public static void SetTouches(params Vector2[] points)
		{
			var next = new List<Touch>();
			for (int i = 0; i < points.Length; i++)
			{
				bool had = i < fingers.Count;
				var delta = had ? points[i] - fingers[i].position : Vector2.zero;
				next.Add(new Touch { fingerId = i, position = points[i], deltaPosition = delta, phase = !had ? TouchPhase.Began : delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved });
			}
			for (int i = points.Length; i < fingers.Count; i++) next.Add(new Touch { fingerId = i, position = fingers[i].position, phase = TouchPhase.Ended });
			fingers = next;
		}

		internal static void EndFrame()
		{
			down.Clear(); up.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); axes.Clear();
			foreach (var k in release) { held.Remove(k); up.Add(k); }
			release.Clear();
			fingers = fingers.Where(t => t.phase != TouchPhase.Ended).Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary }).ToList();
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); release.Clear(); buttons.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); axes.Clear();
			fingers = new List<Touch>();
			mousePosition = Vector3.zero;
		}
	}

	public static class Application
	{
		public static bool isMobilePlatform, quitRequested;
		public static string dataPath = Path.GetTempPath(), persistentDataPath = Path.GetTempPath();
		public static string version = "1.0", bundleIdentifier = "com.example.tanks";
		public static int targetFrameRate = -1;
		public static bool isLoadingLevel => SceneManagement.SceneManager.loading;
		/// <summary>
		/// This only flags the request and logs it; Unity closes the player.
		/// </summary>
		public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> data;
		static string loadedFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		static Dictionary<string, string> Data()
		{
			if (data == null || loadedFrom != FilePath)
			{
				loadedFrom = FilePath;
				data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
			}
			return data;
		}
		/// <summary>
		/// Every Set writes the whole file at once, where Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Set(string key, string value) { Data()[key] = value; Save(); }
		public static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(FilePath, JsonSerializer.Serialize(Data())); }
		public static bool HasKey(string key) => Data().ContainsKey(key);
		public static void DeleteAll() { Data().Clear(); Save(); }
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Data().TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Data().TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data().TryGetValue(key, out var v) ? v : defaultValue;
	}

	public static class Debug
	{
		/// <summary>Where log lines go; the host prints them.</summary>
		public static Action<string> sink = Console.WriteLine;
		public static void Log(object message) => sink("" + message);
		public static void LogWarning(object message) => sink("Warning: " + message);
		public static void LogError(object message) => sink("Error: " + message);
		public static void LogException(Exception e) => sink("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// This equals deltaTime here, without the smoothing Unity applies.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		/// <summary>
		/// This is read-only and tied to the engine's frame time here; Unity's is settable and
		/// defaults to 0.02.
		/// </summary>
		public static float fixedDeltaTime => Engine.FrameTime;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt) { frameCount++; deltaTime = dt; time += dt; }
		internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }
	}

	public class AsyncOperation : CustomYieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is only 0 or 1 here; Unity reports values in between while loading.
		/// </summary>
		public float progress => isDone ? 1 : 0;
		public override bool keepWaiting => !isDone;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		/// <summary>The host registers each prefab under its Resources path.</summary>
		public static void Register(string path, Object prefab) => prefabs[path] = prefab;
		public static Object Load(string path) => prefabs.TryGetValue(path, out var o) ? o : null;
		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	/// <summary>Requests run on HttpClient; the scripts' fixed game-server address goes to the GAME_SERVER setting.</summary>
	public class WWW : CustomYieldInstruction
	{
		public const string GameServer = "https://game-server.example";
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<(string text, string error, byte[] bytes)> task;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			var server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (url.StartsWith(GameServer) && !string.IsNullOrEmpty(server)) url = server.TrimEnd('/') + url.Substring(GameServer.Length);
			task = Fetch(url, form);
		}
		WWW((string, string, byte[]) result) { task = Task.FromResult(result); }

		static async Task<(string, string, byte[])> Fetch(string url, WWWForm form)
		{
			try
			{
				var r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				var bytes = await r.Content.ReadAsByteArrayAsync();
				return (System.Text.Encoding.UTF8.GetString(bytes), r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase, bytes);
			}
			catch (Exception e) { return ("", e.Message, new byte[0]); }
		}

		/// <summary>
		/// This blocks the caller for up to ten seconds while the request runs, where Unity's
		/// isDone returns at once.
		/// </summary>
		public bool isDone => task.Wait(TimeSpan.FromSeconds(10));
		public override bool keepWaiting => !isDone;
		public string text => isDone ? task.Result.text : "";
		public string error => isDone ? task.Result.error : null;
		public byte[] bytes => isDone ? task.Result.bytes : new byte[0];

		/// <summary>A local file by its file:// URL; a bare path is no URL and fails, as in Unity.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			// version is ignored and nothing is cached, and http addresses fail as well, unlike
			// Unity, which downloads and caches them.
			string path = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
			return path != null && File.Exists(path) ? new WWW(("", null, File.ReadAllBytes(path)))
				: new WWW(("", (path == null ? "Unsupported URL: " : "File not found: ") + url, new byte[0]));
		}
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, minDistance = 1;
		public bool mute, loop, playOnAwake;
		public int oneShots;
		float startedAt = -1;
		public bool isPlaying => startedAt >= 0 && clip != null && (loop || Time.time < startedAt + clip.length);
		public void Play() => startedAt = Time.time;
		public void Stop() => startedAt = -1;
		public void PlayOneShot(AudioClip shot) { if (shot != null) oneShots++; }
	}

	public class Material
	{
		public Color color = Color.white;
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
		public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
		public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
		public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out var v) ? v : new Vector2(1, 1);
		public override string ToString() => "offset " + GetTextureOffset("_MainTex") + " scale " + GetTextureScale("_MainTex");
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material own;
		public Material material { get => own ??= new Material(); set => own = value; }
	}

	public class MeshRenderer : Renderer { }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public int buildIndex;
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly List<(int index, AsyncOperation op)> pending = new List<(int, AsyncOperation)>();
		static Scene active = new Scene { name = "", buildIndex = -1 };
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		internal static bool loading => pending.Count > 0;

		static SceneManager() => Engine.OnReset += () => { pending.Clear(); sceneLoaded = null; active = new Scene { name = "", buildIndex = -1 }; };

		/// <summary>The host registers each scene's builder, in build order.</summary>
		public static void Register(string name, Action build) => scenes.Add((name, build));
		public static void ClearScenes() => scenes.Clear();
		public static Scene GetActiveScene() => active;

		public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(scenes.FindIndex(s => s.name == sceneName), sceneName);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Queue(sceneBuildIndex < scenes.Count ? sceneBuildIndex : -1, "#" + sceneBuildIndex);

		static AsyncOperation Queue(int index, string what)
		{
			if (index < 0)
			{
				Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			pending.Add((index, op));
			return op;
		}

		/// <summary>Loads the scenes asked for this frame: objects not kept are destroyed, the builder runs, Awake follows.</summary>
		internal static void EndOfFrame()
		{
			foreach (var (index, op) in pending.ToList())
			{
				pending.RemoveAt(0);
				foreach (var g in Engine.Live().Where(g => g.transform.parent == null && !g.kept)) Engine.DestroyNow(g);
				active = new Scene { name = scenes[index].name, buildIndex = index };
				Engine.Build(scenes[index].build);
				op.isDone = true;
				sceneLoaded?.Invoke(active, LoadSceneMode.Single);
			}
		}
	}
}

namespace UnityEngine.Networking
{
	/// <summary>UNet: no session here, so no object belongs to the local player.</summary>
	public class NetworkBehaviour : MonoBehaviour
	{
		public bool isLocalPlayer => false;
	}
}
