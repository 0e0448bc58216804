// Stand-in for the Unity engine's physics (not a physics engine): circle and box colliders in 2D
// with raycasts and overlap queries, the trigger and collision messages for overlapping pairs in
// which one side has a Rigidbody2D (no forces; the game's movers move themselves), and 3D box
// colliders with Physics.Raycast for the menus' buttons.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
	}

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;

		internal Vector2 Center { get { return transform.TransformPoint(offset); } }
		internal float Angle { get { return transform.rotation.eulerAngles.z * Mathf.Deg2Rad; } }
		internal abstract Vector2 HalfExtents { get; }
		internal bool IsLive { get { return enabled && !destroyed && gameObject.InScene && gameObject.activeInHierarchy; } }

		public Bounds bounds
		{
			get
			{
				Vector2 h = HalfExtents;
				if (this is BoxCollider2D)
				{
					float c = Math.Abs(Mathf.Cos(Angle)), s = Math.Abs(Mathf.Sin(Angle));
					h = new Vector2(h.x * c + h.y * s, h.x * s + h.y * c);
				}
				Vector3 center = Center;
				center.z = transform.position.z;
				return new Bounds(center, new Vector3(h.x * 2, h.y * 2, 0));
			}
		}

		internal Vector2 ToLocal(Vector2 p)
		{
			Vector2 d = p - Center;
			float c = Mathf.Cos(-Angle), s = Mathf.Sin(-Angle);
			return new Vector2(d.x * c - d.y * s, d.x * s + d.y * c);
		}

		internal Vector2 ToWorldDirection(Vector2 d)
		{
			float c = Mathf.Cos(Angle), s = Mathf.Sin(Angle);
			return new Vector2(d.x * c - d.y * s, d.x * s + d.y * c);
		}

		public bool OverlapPoint(Vector2 point)
		{
			Vector2 l = ToLocal(point), h = HalfExtents;
			if (this is CircleCollider2D) return l.sqrMagnitude <= h.x * h.x;
			return Math.Abs(l.x) <= h.x && Math.Abs(l.y) <= h.y;
		}

		// The point of this collider nearest to p (p itself when inside).
		internal Vector2 Closest(Vector2 p)
		{
			Vector2 l = ToLocal(p), h = HalfExtents;
			if (this is CircleCollider2D)
				return l.sqrMagnitude <= h.x * h.x ? p : Center + (p - Center).normalized * h.x;
			Vector2 c = new Vector2(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y));
			return Center + ToWorldDirection(c);
		}

		// Distance along the ray to this collider's edge, or -1; a ray starting inside hits at once.
		internal float Cast(Vector2 origin, Vector2 direction, out Vector2 normal)
		{
			normal = -direction;
			if (OverlapPoint(origin)) return 0;
			Vector2 h = HalfExtents;
			if (this is CircleCollider2D)
			{
				Vector2 m = origin - Center;
				float b = m.x * direction.x + m.y * direction.y, c = m.sqrMagnitude - h.x * h.x;
				float disc = b * b - c;
				if (c > 0 && b > 0 || disc < 0) return -1;
				float t = -b - (float)Math.Sqrt(disc);
				normal = (origin + direction * t - Center).normalized;
				return t;
			}
			Vector2 o = ToLocal(origin), d = ToLocal(origin + direction) - o;
			float tMin = 0, tMax = float.MaxValue;
			Vector2 n = new Vector2(0, 0);
			for (int axis = 0; axis < 2; axis++)
			{
				float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, ha = axis == 0 ? h.x : h.y;
				if (Math.Abs(da) < 1e-8f)
				{
					if (Math.Abs(oa) > ha) return -1;
					continue;
				}
				float t1 = (-ha - oa) / da, t2 = (ha - oa) / da;
				float sign = -1;
				if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; sign = 1; }
				if (t1 > tMin) { tMin = t1; n = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign); }
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return -1;
			}
			normal = ToWorldDirection(n);
			return tMin;
		}

		internal bool Overlaps(Collider2D other)
		{
			if (this is CircleCollider2D)
			{
				Vector2 p = other.Closest(Center);
				return (p - Center).sqrMagnitude <= HalfExtents.x * HalfExtents.x;
			}
			if (other is CircleCollider2D) return other.Overlaps(this);
			foreach (Collider2D box in new[] { this, other })
			{
				for (int axis = 0; axis < 2; axis++)
				{
					Vector2 a = box.ToWorldDirection(axis == 0 ? new Vector2(1, 0) : new Vector2(0, 1));
					float d = Math.Abs(Dot(Center - other.Center, a));
					if (d > Radius(this, a) + Radius(other, a)) return false;
				}
			}
			return true;
		}

		static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		static float Radius(Collider2D box, Vector2 axis)
		{
			Vector2 h = box.HalfExtents;
			return Math.Abs(Dot(box.ToWorldDirection(new Vector2(h.x, 0)), axis)) + Math.Abs(Dot(box.ToWorldDirection(new Vector2(0, h.y)), axis));
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Vector2 HalfExtents
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
				return new Vector2(r, r);
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override Vector2 HalfExtents
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public float distance;
	}

	public struct ContactPoint2D
	{
		public Vector2 normal;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public ContactPoint2D[] contacts;
	}

	public static class Physics2D
	{
		const int AllLayers = ~(1 << 2);
		internal static readonly Dictionary<Tuple<Collider2D, Collider2D>, bool> contacts = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();

		static List<Collider2D> Live(int layerMask)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in colliders)
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.IsLive) list.Add(c);
			return list;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, AllLayers); }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : new RaycastHit2D();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			direction = direction.normalized;
			if (direction.sqrMagnitude == 0) return hits.ToArray();
			foreach (Collider2D c in Live(layerMask))
			{
				Vector2 normal;
				float t = c.Cast(origin, direction, out normal);
				if (t >= 0 && t <= distance)
					hits.Add(new RaycastHit2D { collider = c, point = origin + direction * t, normal = normal, distance = t });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			Collider2D[] results = new Collider2D[1];
			return OverlapCircleNonAlloc(point, radius, results, layerMask) > 0 ? results[0] : null;
		}

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results) { return OverlapCircleNonAlloc(point, radius, results, AllLayers); }

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
		{
			int count = 0;
			foreach (Collider2D c in Live(layerMask))
			{
				if (count >= results.Length) break;
				if ((c.Closest(point) - point).sqrMagnitude <= radius * radius) results[count++] = c;
			}
			return count;
		}

		// For a camera looking along z: the nearest collider under the ray's point.
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			foreach (Collider2D c in Live(layerMask))
			{
				float t = c.transform.position.z - ray.origin.z;
				Vector3 p = ray.GetPoint(t);
				if (t >= 0 && t <= distance && c.OverlapPoint(p) && (best.collider == null || t < best.distance))
					best = new RaycastHit2D { collider = c, point = p, normal = -(Vector2)ray.direction, distance = t };
			}
			return best;
		}

		static Component Body(Collider2D c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody2D body = t.GetComponent<Rigidbody2D>();
				if (body != null) return body;
			}
			return null;
		}

		// After the frame's updates: Enter, Stay and Exit messages for overlapping pairs.
		internal static void Simulate()
		{
			List<Collider2D> all = Live(~0);
			Component[] bodies = new Component[all.Count];
			Bounds[] bounds = new Bounds[all.Count];
			for (int i = 0; i < all.Count; i++)
			{
				bodies[i] = Body(all[i]);
				bounds[i] = all[i].bounds;
			}
			HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					if (bodies[i] == null && bodies[j] == null || bodies[i] == bodies[j] || all[i].gameObject == all[j].gameObject) continue;
					Bounds bi = bounds[i], bj = bounds[j];
					if (Math.Abs(bi.center.x - bj.center.x) > bi.extents.x + bj.extents.x || Math.Abs(bi.center.y - bj.center.y) > bi.extents.y + bj.extents.y) continue;
					if (all[i].Overlaps(all[j])) touching.Add(Tuple.Create(all[i], all[j]));
				}
			}
			foreach (Tuple<Collider2D, Collider2D> pair in touching)
			{
				bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
				string phase = contacts.ContainsKey(pair) ? "Stay2D" : "Enter2D";
				contacts[pair] = trigger;
				Dispatch(pair.Item1, pair.Item2, trigger, phase);
			}
			foreach (Tuple<Collider2D, Collider2D> pair in new List<Tuple<Collider2D, Collider2D>>(contacts.Keys))
			{
				if (touching.Contains(pair)) continue;
				bool trigger = contacts[pair];
				contacts.Remove(pair);
				if (!pair.Item1.destroyed && !pair.Item2.destroyed) Dispatch(pair.Item1, pair.Item2, trigger, "Exit2D");
			}
		}

		static void Dispatch(Collider2D a, Collider2D b, bool trigger, string phase)
		{
			Send(a, b, trigger, phase);
			Send(b, a, trigger, phase);
		}

		static void Send(Collider2D self, Collider2D other, bool trigger, string phase)
		{
			if (self.destroyed || other.destroyed) return;
			if (trigger)
			{
				Engine.SendToObject(self.gameObject, "OnTrigger" + phase, other);
				return;
			}
			Vector2 normal = (self.Center - other.Closest(self.Center)).normalized;
			if (normal.sqrMagnitude == 0) normal = (self.Center - other.Center).normalized;
			Collision2D collision = new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { normal = normal } } };
			Engine.SendToObject(self.gameObject, "OnCollision" + phase, collision);
		}
	}

	/// <summary>
	/// Derives from Component with no members here, so a 3D collider has no enabled flag to turn
	/// off, unlike Unity's Collider.
	/// </summary>
	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public class Physics
	{
		// The nearest box on the ray among the objects on the mask's layers.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			foreach (GameObject g in Engine.SceneObjects())
			{
				BoxCollider box = g.GetComponent<BoxCollider>();
				if (box == null || (layerMask & (1 << g.layer)) == 0) continue;
				// The box is kept aligned with the world axes and ignores the object's rotation,
				// while Unity's BoxCollider turns with its transform.
				Vector3 c = g.transform.TransformPoint(box.center);
				Vector3 h = Vector3.Scale(box.size, g.transform.lossyScale) * 0.5f;
				// Because tMin starts at 0, a ray whose origin lies inside a box hits it at
				// distance 0 here. Unity's Physics.Raycast does not report colliders that contain
				// the ray's origin.
				float tMin = 0, tMax = best;
				bool hit = true;
				for (int axis = 0; axis < 3 && hit; axis++)
				{
					float o = axis == 0 ? ray.origin.x - c.x : axis == 1 ? ray.origin.y - c.y : ray.origin.z - c.z;
					float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
					float half = Math.Abs(axis == 0 ? h.x : axis == 1 ? h.y : h.z);
					if (Math.Abs(d) < 1e-8f)
					{
						hit = Math.Abs(o) <= half;
						continue;
					}
					float t1 = (-half - o) / d, t2 = (half - o) / d;
					tMin = Math.Max(tMin, Math.Min(t1, t2));
					tMax = Math.Min(tMax, Math.Max(t1, t2));
					hit = tMin <= tMax;
				}
				if (hit && (hitInfo.collider == null || tMin < best))
				{
					best = tMin;
					hitInfo = new RaycastHit { collider = box, distance = tMin };
				}
			}
			return hitInfo.collider != null;
		}
	}
}
