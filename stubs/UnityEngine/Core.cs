// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// MonoBehaviour with coroutines and Invoke, and the attributes the scripts carry. A plain headless
// stand-in, not Unity; Engine.cs runs its life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string objName;
		public virtual string name { get => objName; set => objName = value; }

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Returns the bare name. Unity's Object.ToString adds the type in parentheses after the
		/// name.
		/// </summary>
		public override string ToString() => name;

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, null, null, parent);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation, null);
		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyObject(Object obj, float t = 0) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.kept = true;
		}
		public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab, kept, active = true;
		public Transform transform { get; }
		public GameObject gameObject => this;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.Register(this);
			foreach (var t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Turning an object on here only wakes scripts that have not yet had Awake, and turning it
		/// off sends nothing. Unlike Unity, no OnEnable or OnDisable is ever called.
		/// </summary>
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Engine.AwakeTree(this);
		}
		/// <summary>
		/// Any string is compared as it is. Unity reports an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string t) => tag == t;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			Engine.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		public T[] GetComponentsInParent<T>()
		{
			var found = new List<T>();
			for (var t = transform; t != null; t = t.parent) found.AddRange(t.gameObject.GetComponents<T>());
			return found.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		/// <summary>
		/// Matches the name exactly. Unlike Unity, a name containing slashes is not treated as a
		/// path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field, so changing it calls no OnEnable or OnDisable, unlike Unity's
		/// enabled property.
		/// </summary>
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();
		[NonSerialized] internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Engine.Method(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var it = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return it == null ? null : Engine.Start(this, it, methodName);
		}
		public void StopCoroutine(string methodName) => routines.RemoveAll(r => r.name == methodName);
		public void StopAllCoroutines() => routines.Clear();

		public void Invoke(string methodName, float time) => invokes.Add(new Engine.Invocation { name = methodName, at = Time.time + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add(new Engine.Invocation { name = methodName, at = Time.time + time, rate = repeatRate });
		public void CancelInvoke() => invokes.Clear();
		public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.name == methodName);
		public bool IsInvoking(string methodName) => invokes.Any(i => i.name == methodName);
	}

	public class YieldInstruction
	{
		public virtual bool keepWaiting => false;
	}

	/// <summary>
	/// In Unity this class is abstract, implements IEnumerator and makes keepWaiting abstract. In
	/// this stub it is concrete and never waits unless a subclass overrides keepWaiting.
	/// </summary>
	public class CustomYieldInstruction : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal string name;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
		public override bool keepWaiting => !done;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type type) { m_Type0 = type; }
		public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
	}

	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	/// <summary>
	/// These attribute stubs drop their arguments. Unity's Header, Tooltip and Range attributes
	/// keep them in public fields.
	/// </summary>
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
