// Stand-in for Unity's physics: colliders as world-space boxes, trigger messages, raycasts, rigidbodies and layers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Every collider shape becomes a world-space axis-aligned box. Raycast and Step test only
	/// these boxes. Step keeps the overlapping trigger pairs from one call to the next and sends
	/// enter and exit messages. Rigidbody only drifts with its velocity.
	/// </summary>
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

		// The shape's box in the object's local space.
		internal abstract Bounds LocalBounds { get; }

		// World axis-aligned box around the transformed local box.
		public virtual Bounds bounds
		{
			get
			{
				Bounds lb = LocalBounds;
				Transform t = transform;
				Bounds b = new Bounds(t.TransformPoint(lb.center), Vector3.zero);
				for (int i = 0; i < 8; ++i)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f);
					b.Encapsulate(t.TransformPoint(lb.center + Vector3.Scale(lb.extents, corner)));
				}
				return b;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Bounds LocalBounds => new Bounds(center, Vector3.one * (radius * 2f));

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (r * 2f));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds LocalBounds => new Bounds(center, size);
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		// 0 = X, 1 = Y, 2 = Z axis.
		public int direction { get; set; } = 1;

		internal override Bounds LocalBounds
		{
			get
			{
				float d = radius * 2f, h = Math.Max(height, d);
				return new Bounds(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		/// <summary>
		/// Moves the transform at once, whereas Unity applies MovePosition during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }

		// A free body drifts with its velocity; there is no ground to fall on, so gravity is not applied.
		internal override void EngineUpdate()
		{
			if (!isKinematic && velocity != Vector3.zero)
			{
				transform.position += velocity * Time.deltaTime;
			}
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public GameObject gameObject => collider != null ? collider.gameObject : null;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>(new PairComparer());

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// The nearest collider box the ray enters within maxDistance; a box holding the origin is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				Bounds b = c.bounds;
				float dist;
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out dist) || dist > maxDistance || (found && dist >= hitInfo.distance))
				{
					continue;
				}
				Vector3 p = ray.GetPoint(dist), d = p - b.center, e = b.extents;
				float nx = Math.Abs(d.x / e.x), ny = Math.Abs(d.y / e.y), nz = Math.Abs(d.z / e.z);
				Vector3 normal = nx >= ny && nx >= nz ? new Vector3(Math.Sign(d.x), 0f, 0f) : (ny >= nz ? new Vector3(0f, Math.Sign(d.y), 0f) : new Vector3(0f, 0f, Math.Sign(d.z)));
				hitInfo = new RaycastHit { point = p, normal = normal, distance = dist, collider = c };
				found = true;
			}
			return found;
		}

		static IEnumerable<Collider> LiveColliders()
		{
			return Engine.ActiveObjects.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
		}

		static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

		// Once per frame: trigger pairs whose boxes began to overlap get OnTriggerEnter, those that
		// parted get OnTriggerExit.
		internal static void Step()
		{
			List<Collider> list = LiveColliders().ToList();
			List<Bounds> boxes = list.Select(c => c.bounds).ToList();
			List<Rigidbody> bodies = list.Select(c => c.attachedRigidbody).ToList();
			var now = new HashSet<(Collider, Collider)>(new PairComparer());
			var entered = new List<(Collider, Collider)>();
			for (int i = 0; i < list.Count; ++i)
			{
				for (int j = i + 1; j < list.Count; ++j)
				{
					Collider a = list[i], b = list[j];
					// Unity needs a Rigidbody on one side before it sends trigger messages, and it
					// also sends OnTriggerStay and collision messages. This stub checks for no
					// rigidbody and sends none of those.
					if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || (bodies[i] != null && bodies[i] == bodies[j]) || !boxes[i].Intersects(boxes[j]))
					{
						continue;
					}
					now.Add((a, b));
					if (!s_contacts.Contains((a, b)))
					{
						entered.Add((a, b));
					}
				}
			}
			List<(Collider, Collider)> exited = s_contacts.Where(p => !now.Contains(p)).ToList();
			s_contacts = now;
			foreach (var p in entered)
			{
				Send(p.Item1, p.Item2, "OnTriggerEnter");
				Send(p.Item2, p.Item1, "OnTriggerEnter");
			}
			foreach (var p in exited)
			{
				Send(p.Item1, p.Item2, "OnTriggerExit");
				Send(p.Item2, p.Item1, "OnTriggerExit");
			}
		}

		// To the collider's object and, when it differs, its rigidbody's object; handlers may switch
		// either collider off, so both are checked before each message.
		static void Send(Collider c, Collider other, string message)
		{
			if (!Live(c) || !Live(other))
			{
				return;
			}
			Rigidbody rb = c.attachedRigidbody;
			c.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			if (rb != null && rb.gameObject != c.gameObject && Live(c) && Live(other))
			{
				rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}

		class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) p, (Collider, Collider) q)
			{
				return (ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)) || (ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1));
			}

			public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2); }
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "World", "Collider", "Player", "Monster", "Item", "Shot" };

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_names, layerName);
	}
}
