// Stand-in for Unity's transforms, plain physics and cameras (UnityEngine): parented transforms,
// axis-aligned box colliders, raycasts with layer masks, rigidbodies moved by velocity less drag,
// contact and trigger messages, and perspective projection. Not Unity; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (p != null) Engine.AwakeTree(gameObject);
		}

		Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 point)
		{
			if (point != position) rotation = Quaternion.LookRotation(point - position);
		}
		/// <summary>
		/// Only direct children with this exact name match, so a slash-separated path such as "a/b"
		/// gives null here; Unity's Transform.Find follows such paths.
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
	}

	public class RectTransform : Transform { }

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct LayerMask
	{
		internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		/// <summary>The project's layer table, filled by the host.</summary>
		public static void Define(string name, int layer) => layers[name] = layer;
		/// <summary>
		/// Only layers passed to Define are known, so even "Default" gives -1 here, while Unity
		/// knows its built-in layers from the start.
		/// </summary>
		public static int NameToLayer(string name) => layers.TryGetValue(name, out int l) ? l : -1;
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		/// <summary>
		/// The box is axis-aligned and ignores rotation, and center is added in world units without
		/// scale, whereas Unity's box turns with its transform and scales its center.
		/// </summary>
		internal (Vector3 min, Vector3 max) Box()
		{
			var s = transform.localScale;
			for (var p = transform.parent; p != null; p = p.parent) s = Vector3.Scale(s, p.localScale);
			Vector3 c = transform.position + center, h = Vector3.Scale(size, s) / 2;
			h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
			return (c - h, c + h);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true, freezeRotation;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			velocity += mode == ForceMode.VelocityChange ? force : mode == ForceMode.Impulse ? force / mass
				: mode == ForceMode.Acceleration ? force * Engine.FrameTime : force * Engine.FrameTime / mass;
		}
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			// Torque goes straight into angularVelocity, with no time step in Force mode and mass
			// in place of inertia for Impulse, unlike Unity.
			if (!isKinematic && !freezeRotation) angularVelocity += mode == ForceMode.Impulse ? torque / mass : torque;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider == null ? null : collider.transform;
		public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		/// <summary>As in Unity: the other's rigidbody object, else its collider's.</summary>
		public GameObject gameObject => rigidbody ? rigidbody.gameObject : collider.gameObject;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		internal static void Reset() => touching = new HashSet<(BoxCollider, BoxCollider)>();

		static IEnumerable<BoxCollider> Active() => Engine.FindAll(typeof(BoxCollider)).Cast<BoxCollider>().Where(c => c.enabled);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(origin, direction, out hit, Mathf.Infinity);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			hit = default;
			var d = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (var c in Active().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0))
			{
				var (min, max) = c.Box();
				if (origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y && origin.z > min.z && origin.z < max.z) continue;
				float near = 0, far = float.MaxValue;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z, v = i == 0 ? d.x : i == 1 ? d.y : d.z;
					float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
					if (Math.Abs(v) < 1e-8f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (miss || near > best) continue;
				best = near;
				found = true;
				// The normal is the reversed ray direction, where Unity gives the normal of the
				// face that was hit.
				hit = new RaycastHit { collider = c, distance = near, point = origin + d * near, normal = -d };
			}
			return found;
		}

		/// <summary>Moves bodies by their velocity less drag, then sends contact and trigger messages.</summary>
		internal static void Step(float dt)
		{
			// Bodies move by velocity only: gravity and useGravity are ignored and angularVelocity
			// never turns them, unlike Unity.
			foreach (Rigidbody rb in Engine.FindAll(typeof(Rigidbody)))
				if (!rb.isKinematic)
				{
					rb.transform.position += rb.velocity * dt;
					rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
				}
			var all = Active().ToList();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					BoxCollider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb) continue;
					var (amin, amax) = a.Box(); var (bmin, bmax) = b.Box();
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
					// Overlaps only produce messages here; unlike Unity, nothing pushes the bodies
					// apart.
					now.Add((a, b));
					if (!touching.Contains((a, b))) Contact(a, b, ra, rb, "Enter");
				}
			foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList())
				if (a && b) Contact(a, b, a.attachedRigidbody, b.attachedRigidbody, "Exit");
			touching = now;
		}

		static void Contact(BoxCollider a, BoxCollider b, Rigidbody ra, Rigidbody rb, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			void To(Collider self, Rigidbody body, Collider other, Rigidbody otherBody)
			{
				object arg = trigger ? (object)other : new Collision { collider = other, relativeVelocity = (otherBody ? otherBody.velocity : Vector3.zero) - (body ? body.velocity : Vector3.zero) };
				string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
				Engine.Send(self.gameObject, message, arg);
				if (body && body.gameObject != self.gameObject) Engine.Send(body.gameObject, message, arg);
			}
			To(a, ra, b, rb);
			To(b, rb, a, ra);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5;
		public bool orthographic;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		/// <summary>The first enabled active camera tagged MainCamera.</summary>
		public static Camera main => (Camera)Engine.FindAll(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera");

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = orthographic ? orthographicSize : l.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float aspect = (float)pixelWidth / pixelHeight;
			return new Vector3(pixelWidth / 2f * (1 + l.x / (h * aspect)), pixelHeight / 2f * (1 + l.y / h), l.z);
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}
}
