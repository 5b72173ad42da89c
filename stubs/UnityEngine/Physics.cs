// Stand-in for Unity's engine: physics bodies and colliders keep their state; a moving body with a collider moves by its
// velocity and is told what it runs into; raycasts and overlap tests check the colliders' boxes in the scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Impulse = 1 }

	/// <summary>A collision shape; the base one is a unit box around its object.</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		/// <summary>The world-space axis-aligned box: center and half size.</summary>
		internal void WorldBox(out Vector3 center, out Vector3 extents)
		{
			center = transform.TransformPoint(LocalCenter);
			var s = Vector3.Scale(LocalSize, transform.lossyScale) * 0.5f;
			extents = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}
	}

	/// <summary>A box collider: center and size in local space.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	/// <summary>A physics body: its settings and velocities; forces change the velocity. A body that is not kinematic and
	/// has a collider moves each frame (Physics.Step); what it runs into it is told of.</summary>
	public class Rigidbody : Component
	{
		/// <summary>The colliders its own colliders touch now.</summary>
		internal readonly HashSet<Collider> touching = new HashSet<Collider>();

		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += (mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime) / mass;
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			var d = transform.position - explosionPosition;
			var m = d.magnitude;
			if (isKinematic || m > explosionRadius) return;
			var falloff = explosionRadius > 0f ? 1f - m / explosionRadius : 1f;
			velocity += d.normalized * (explosionForce * falloff * Time.fixedDeltaTime / mass);
		}
	}

	/// <summary>What a raycast hit.</summary>
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider?.transform; } }
	}

	/// <summary>A contact reported to OnCollisionEnter.</summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider?.gameObject; } }
	}

	/// <summary>A set of layers as bits.</summary>
	public struct LayerMask
	{
		int mask;

		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int bits) { return new LayerMask { mask = bits }; }

		static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		static readonly List<string> names = new List<string>(builtin);

		/// <summary>The layer's index: Unity's built-in ones, then each new name gets the next free user layer (from 8).</summary>
		public static int NameToLayer(string layerName)
		{
			var i = names.IndexOf(layerName);
			if (i >= 0) return i;
			while (names.Count < 8) names.Add("");
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	/// <summary>Scene queries against the colliders' boxes.</summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Engine.SceneObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed);
		}

		/// <summary>One frame of motion: each moving body (not kinematic, with a collider) falls under gravity if it uses it
		/// and moves by its velocity; a collider of another object that its boxes come to overlap gets OnTriggerEnter(Collider)
		/// to the body's scripts when either is a trigger, else OnCollisionEnter(Collision).</summary>
		internal static void Step(float dt)
		{
			foreach (var body in Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
			{
				var mine = body.gameObject.GetComponentsInChildren<Collider>().Where(c => c.enabled).ToArray();
				if (body.destroyed || body.isKinematic || mine.Length == 0) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				body.transform.position += body.velocity * dt;
				foreach (var other in Colliders(~0).Where(o => !Under(o.transform, body.transform)).ToArray())
				{
					var hit = mine.FirstOrDefault(c => Overlap(c, other));
					if (hit == null) { body.touching.Remove(other); continue; }
					if (!body.touching.Add(other)) continue;
					foreach (var c in body.gameObject.components.ToArray())
						if (c is MonoBehaviour mb && !mb.destroyed)
						{
							if (hit.isTrigger || other.isTrigger) Engine.Message(mb, "OnTriggerEnter", other);
							else Engine.Message(mb, "OnCollisionEnter", new Collision { collider = other });
						}
					if (body.destroyed || body.isKinematic) break;
				}
			}
		}

		static bool Under(Transform t, Transform root)
		{
			for (; t != null; t = t.parent)
				if (t == root) return true;
			return false;
		}

		static bool Overlap(Collider a, Collider b)
		{
			a.WorldBox(out var ca, out var ea);
			b.WorldBox(out var cb, out var eb);
			for (int i = 0; i < 3; i++)
				if (Math.Abs(ca[i] - cb[i]) > ea[i] + eb[i]) return false;
			return true;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		/// <summary>The nearest collider box the ray enters within maxDistance (slab test).</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			var dir = direction.normalized;
			var best = maxDistance;
			bool found = false;
			foreach (var c in Colliders(layerMask))
			{
				c.WorldBox(out var center, out var ext);
				float tMin = 0f, tMax = best;
				int axisHit = -1;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float o = origin[a] - center[a], d = dir[a];
					if (Math.Abs(d) < 1e-9f) { miss = Math.Abs(o) > ext[a]; continue; }
					float t1 = (-ext[a] - o) / d, t2 = (ext[a] - o) / d;
					if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
					if (t1 > tMin) { tMin = t1; axisHit = a; }
					tMax = Math.Min(tMax, t2);
					miss = tMin > tMax;
				}
				if (miss || tMin > best) continue;
				var normal = Vector3.zero;
				if (axisHit >= 0) normal[axisHit] = dir[axisHit] > 0f ? -1f : 1f;
				best = tMin;
				found = true;
				hitInfo = new RaycastHit { point = origin + dir * tMin, normal = normal, distance = tMin, collider = c };
			}
			return found;
		}

		/// <summary>The colliders whose boxes touch the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders(-1).Where(c =>
			{
				c.WorldBox(out var center, out var ext);
				var d = Vector3.zero;
				for (int a = 0; a < 3; a++) d[a] = Math.Max(Math.Abs(position[a] - center[a]) - ext[a], 0f);
				return d.sqrMagnitude <= radius * radius;
			}).ToArray();
		}
	}
}
