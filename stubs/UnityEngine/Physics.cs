// Stand-in for the Unity engine: colliders, rigidbodies, raycasts, triggers and LayerMask (no collision response).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The world-axis-aligned box around the collider.</summary>
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }

		public override Bounds bounds
		{
			get
			{
				Vector3 h = size * 0.5f;
				Vector3 min = Vector3.one * float.PositiveInfinity, max = Vector3.one * float.NegativeInfinity;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
					Vector3 p = transform.TransformPoint(corner);
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;   // radians per second
		public bool useGravity = true;
		public float mass = 1f;
		public RigidbodyConstraints constraints;

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		public void AddForce(Vector3 force) { velocity += force / mass * Time.deltaTime; }
		/// <summary>
		/// Divides the torque by the mass, where Unity divides it by the body's inertia tensor, so
		/// the same torque gives a different turn rate than in Unity.
		/// </summary>
		public void AddTorque(Vector3 torque) { angularVelocity += torque / mass * Time.deltaTime; }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }

		internal void Move(float dt)
		{
			if (useGravity) velocity += Vector3.up * (-9.81f * dt);
			velocity = Hold(velocity, RigidbodyConstraints.FreezePositionX);
			angularVelocity = Hold(angularVelocity, RigidbodyConstraints.FreezeRotationX);
			if (velocity.sqrMagnitude > 0f) transform.position += velocity * dt;
			if (angularVelocity.sqrMagnitude > 0f) transform.rotation = Quaternion.Euler(angularVelocity * (dt * Mathf.Rad2Deg)) * transform.rotation;
		}

		// Zeroes the frozen axes; x is the flag of the x axis, y and z are the next two flags.
		private Vector3 Hold(Vector3 v, RigidbodyConstraints x)
		{
			int flags = (int)constraints, bit = (int)x;
			return new Vector3((flags & bit) != 0 ? 0f : v.x, (flags & bit << 1) != 0 ? 0f : v.y, (flags & bit << 2) != 0 ? 0f : v.z);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		private static List<(Collider, Collider)> overlaps = new List<(Collider, Collider)>();

		/// <summary>The nearest enabled collider of an active object on a layer of the mask, triggers too;
		/// a box the ray starts inside is skipped.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = ~4)
		{
			hitInfo = new RaycastHit();
			float length = direction.magnitude;
			if (length == 0f) return false;
			Vector3 d = direction / length;
			bool found = false;
			foreach (Component c in Host.components)
			{
				Collider collider = c as Collider;
				if (collider == null || !collider.enabled || !collider.go.active || (layerMask & (1 << collider.go.layer)) == 0) continue;
				// The ray is tested against the collider's world-axis-aligned bounds, not its own
				// shape, so it can hit a rotated box where Unity misses it, and the normal is
				// always a face normal of that axis-aligned box.
				Bounds b = collider.bounds;
				Vector3 min = b.min, max = b.max;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (d[i] == 0f)
					{
						miss = origin[i] < min[i] || origin[i] > max[i];
						continue;
					}
					float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
					if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
					if (t1 > near) { near = t1; axis = i; }
					if (t2 < far) far = t2;
				}
				if (miss || near > far || near < 0f || near > distance || (found && near >= hitInfo.distance)) continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = d[axis] > 0f ? -1f : 1f;
				hitInfo = new RaycastHit { point = origin + d * near, normal = normal, distance = near, collider = collider };
				found = true;
			}
			return found;
		}

		/// <summary>One physics step: bodies move, then trigger pairs get OnTriggerEnter, Stay and Exit.</summary>
		internal static void Step(float dt)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (Component c in Host.components.ToArray())
			{
				if (c.destroyed || !c.go.active) continue;
				if (c is Rigidbody) ((Rigidbody)c).Move(dt);
				else if (c is Collider && ((Collider)c).enabled) colliders.Add((Collider)c);
			}
			Bounds[] bounds = colliders.ConvertAll(c => c.bounds).ToArray();
			List<(Collider, Collider)> now = new List<(Collider, Collider)>();
			// Pairs need only one trigger and overlapping bounds; unlike Unity, neither collider
			// needs a Rigidbody for the messages to be sent, and the bounds rather than the shapes
			// decide the overlap.
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].go != colliders[j].go && bounds[i].Intersects(bounds[j]))
						now.Add((colliders[i], colliders[j]));
			HashSet<(Collider, Collider)> before = new HashSet<(Collider, Collider)>(overlaps), after = new HashSet<(Collider, Collider)>(now);
			foreach ((Collider a, Collider b) in overlaps)
				if (!after.Contains((a, b))) Trigger(a, b, "OnTriggerExit");
			foreach ((Collider a, Collider b) in now)
				Trigger(a, b, before.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
			overlaps = now;
		}

		private static void Trigger(Collider a, Collider b, string message)
		{
			if (!a.destroyed) a.go.SendMessage(message, b);
			if (!b.destroyed) b.go.SendMessage(message, a);
		}

		internal static void Clear() { overlaps.Clear(); }
	}

	public struct LayerMask
	{
		private static Dictionary<string, int> layers;
		private int _mask;

		public int value { get { return _mask; } set { _mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask._mask; }
		public static implicit operator LayerMask(int value) { return new LayerMask { _mask = value }; }

		/// <summary>The layer of that name: Unity's built-in ones and the user layers of TagManager.asset; -1 if none.</summary>
		public static int NameToLayer(string layerName)
		{
			if (layers == null) layers = ReadLayers();
			int layer;
			return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
		}

		private static Dictionary<string, int> ReadLayers()
		{
			Dictionary<string, int> result = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
			string path = Path.Combine(AppContext.BaseDirectory, "TagManager.asset");
			for (string dir = Directory.GetCurrentDirectory(); !File.Exists(path) && dir != null; dir = Path.GetDirectoryName(dir))
				path = Path.Combine(dir, "ProjectSettings", "TagManager.asset");
			if (!File.Exists(path)) return result;
			foreach (string line in File.ReadAllLines(path))
			{
				// "  User Layer 9: Control"
				string text = line.Trim();
				int colon = text.IndexOf(':');
				int number;
				if (text.StartsWith("User Layer ") && colon > 0 && int.TryParse(text.Substring(11, colon - 11), out number) && text.Substring(colon + 1).Trim().Length > 0)
					result[text.Substring(colon + 1).Trim()] = number;
			}
			return result;
		}
	}
}
