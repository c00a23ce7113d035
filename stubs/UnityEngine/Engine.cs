// Stand-in for the Unity engine's player loop (UnityEngine): the life cycle of scripts, cloning,
// destruction, coroutines, Invoke and a fixed-step frame loop that the host and tests drive.
// A plain headless stand-in, not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30;
		internal class Invocation { public string name; public float at, rate; }

		static List<GameObject> objects = new List<GameObject>();
		static List<GameObject> deferred = new List<GameObject>();
		static int deferDepth;
		static bool prefabMode;
		static List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Runs before each frame (network callbacks) and when everything is reset.</summary>
		public static event Action BeforeFrame, OnReset;

		internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed).ToList();
		/// <summary>Every object of the loaded scenes, active or not.</summary>
		public static GameObject[] Objects() => Live().ToArray();
		internal static IEnumerable<Object> FindAll(Type type) => Live().Where(g => g.activeInHierarchy)
			.SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(type.IsInstanceOfType).ToArray<Object>());
		internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

		internal static void Register(GameObject g)
		{
			if (prefabMode) { g.prefab = true; return; }
			objects.Add(g);
			if (deferDepth > 0) deferred.Add(g);
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour m && deferDepth == 0 && !c.gameObject.prefab && c.gameObject.activeInHierarchy) Awake(m);
		}

		static void Awake(MonoBehaviour m)
		{
			m.awoken = true;
			Call(m, "Awake");
		}

		internal static void AwakeTree(GameObject g)
		{
			if (g.prefab || deferDepth > 0 || !g.activeInHierarchy) return;
			foreach (var m in Tree(g).Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
				if (!m.awoken && !m.destroyed && m.gameObject.activeInHierarchy) Awake(m);
		}

		/// <summary>Builds objects as a loading scene or a new prefab copy: Awake waits until all are made.</summary>
		public static void Build(Action build)
		{
			deferDepth++;
			try { build(); }
			finally
			{
				if (--deferDepth == 0)
				{
					var made = deferred.ToList();
					deferred.Clear();
					foreach (var g in made) AwakeTree(g);
				}
			}
		}

		/// <summary>Builds a prefab: it stands outside every scene and gets no messages.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			prefabMode = true;
			try { return build(); }
			finally { prefabMode = false; }
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var root = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			Build(() =>
			{
				var copy = CloneTree(root, map);
				copy.name = root.name + "(Clone)";
				if (parent != null) copy.transform.SetParent(parent, false);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				foreach (var pair in map.ToList())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			});
			return map[original];
		}

		static GameObject CloneTree(GameObject g, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(g.name, g.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { tag = g.tag, layer = g.layer, active = g.active };
			Transform from = g.transform, to = copy.transform;
			to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
			map[g] = copy; map[from] = to;
			foreach (var c in g.components.Where(c => !(c is Transform)))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (var child in from.children) CloneTree(child.gameObject, map).transform.SetParent(to, false);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool own = from.GetType().Assembly == typeof(Engine).Assembly;
			for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && (own || f.IsPublic || f.IsDefined(typeof(SerializeField))))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var n) ? n : o;
			if (value is List<EventDelegate> calls) return calls.Select(d => new EventDelegate((MonoBehaviour)Remap(d.target, map), d.methodName, d.parameters)).ToList();
			if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList l && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in l) copy.Add(Remap(item, map));
				return copy;
			}
			// Values of other reference types are shared between the original and the copy. This
			// covers a List<int>, an array whose elements are not Objects, or a plain serializable
			// class. Unity's Instantiate gives the copy its own serialized data.
			return value;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj) doomed.Add((obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g)
			{
				foreach (var o in Tree(g).ToList())
				{
					foreach (var c in o.components.ToList()) { if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy"); c.destroyed = true; }
					o.destroyed = true;
				}
				g.transform.SetParent(null, true);
				objects.RemoveAll(o => o.destroyed);
			}
			else if (obj is Component c && !(c is Transform))
			{
				// Destroying a single component here calls no OnDestroy, and destroying a
				// Transform is silently ignored. Unity calls OnDestroy on a script that had Awake
				// and logs an error for a Transform.
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { routine = routine, name = name };
			owner.routines.Add(co);
			Resume(owner, co);
			return co;
		}

		static void Resume(MonoBehaviour owner, Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); more = false; }
			if (!more) { co.done = true; owner.routines.Remove(co); return; }
			co.wait = co.routine.Current;
			co.frame = Time.frameCount;
			if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a message method by name, as Unity does; an exception is logged and the frame goes on.</summary>
		public static bool Call(Component target, string name, params object[] args)
		{
			var m = Method(target.GetType(), name);
			if (m == null) return false;
			try
			{
				var r = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
				if (r is IEnumerator it && target is MonoBehaviour mb) Start(mb, it, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		/// <summary>Sends a message to every script on the object, as GameObject.SendMessage does.</summary>
		public static void Send(GameObject g, string name, params object[] args)
		{
			// A message that no script handles is dropped silently. Unity's SendMessage logs an
			// error by default when nothing receives it.
			if (!g.prefab) foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) if (!m.destroyed) Call(m, name, args);
		}

		/// <summary>Sends a message to every active script in the scene.</summary>
		public static void Broadcast(string name, params object[] args)
		{
			foreach (var m in Running().ToList()) Call(m, name, args);
		}

		static IEnumerable<MonoBehaviour> Running() => Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled && m.awoken).ToList();
		static bool Runs(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;

		static void Pass(string message)
		{
			foreach (var m in Running()) if (m.started && Runs(m)) Call(m, message);
		}

		/// <summary>One frame of FrameTime seconds.</summary>
		public static void Step()
		{
			Time.Advance(FrameTime);
			BeforeFrame?.Invoke();
			foreach (var m in Running()) if (!m.started && Runs(m)) { m.started = true; Call(m, "Start"); }
			// FixedUpdate runs exactly once per frame of FrameTime seconds. Unity's fixed step is
			// independent of the frame rate and may run zero or several times in one frame.
			Pass("FixedUpdate");
			Physics.Step(FrameTime);
			Pass("Update");
			foreach (var m in Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
			{
				if (m.routines.Count > 0)
				{
					if (!m.gameObject.activeInHierarchy || m.destroyed) { m.routines.Clear(); continue; }
					foreach (var co in m.routines.ToList())
						if (m.routines.Contains(co) && co.frame != Time.frameCount && !(co.wait is WaitForSeconds ? Time.time < co.until : co.wait is YieldInstruction y && y.keepWaiting))
							Resume(m, co);
				}
				foreach (var inv in m.invokes.ToList())
				{
					if (inv.at > Time.time + 1e-4f || !m.invokes.Contains(inv) || m.destroyed || !m.gameObject.activeInHierarchy) continue;
					if (inv.rate < 0) m.invokes.Remove(inv); else inv.at += Math.Max(inv.rate, 1e-4f);
					Call(m, inv.name);
				}
			}
			Pass("LateUpdate");
			foreach (var d in doomed.Where(d => d.at <= Time.time + 1e-4f).ToList()) { doomed.Remove(d); DestroyNow(d.obj); }
			UnityEngine.SceneManagement.SceneManager.EndOfFrame();
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Step();
		}

		/// <summary>Clears the whole engine state between tests.</summary>
		public static void Reset()
		{
			objects = new List<GameObject>();
			deferred = new List<GameObject>();
			doomed = new List<(Object, float)>();
			deferDepth = 0;
			prefabMode = false;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			OnReset?.Invoke();
		}
	}
}
