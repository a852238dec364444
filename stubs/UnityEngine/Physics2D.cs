// Stand-in for UnityEngine.Physics2D and RaycastHit2D: the queries the game makes (box and circle overlaps, raycast,
// linecast) over the enabled colliders of active objects, with Unity's default settings (queries hit triggers and
// start inside colliders). Each fixed step (EngineLoop.FixedStepPhysics) it moves the rigidbodies and sends
// OnTriggerEnter2D(Collider2D other) to both objects when two colliders, one of them a trigger, start overlapping.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		internal Collider2D m_Collider;

		public Collider2D collider => m_Collider;
		public Transform transform => m_Collider != null ? m_Collider.transform : null;
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }

		public static implicit operator bool(RaycastHit2D hit) => hit.m_Collider != null;
	}

	public class Physics2D
	{
		static bool s_Attached;
		static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

		internal static void Attach()
		{
			if (s_Attached) return;
			s_Attached = true;
			EngineLoop.FixedStepPhysics += Simulate;
		}

		#region Queries
		public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
		{
			var found = new List<Collider2D>();
			// The angle is ignored, so the box stays axis-aligned, unlike Unity, which rotates it
			// by that many degrees; colliders are matched by their bounds box, not their shape.
			Vector2 half = new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y)) * 0.5f;
			foreach (Collider2D c in Colliders(layerMask))
				if (Overlaps(c.bounds, point - half, point + half))
					found.Add(c);
			return found.ToArray();
		}

		public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask)
		{
			Collider2D[] all = OverlapBoxAll(point, size, angle, layerMask);
			int count = Mathf.Min(all.Length, results.Length);
			System.Array.Copy(all, results, count);
			return count;
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
			return all.Length > 0 ? all[0] : null;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			var found = new List<Collider2D>();
			foreach (Collider2D c in Colliders(layerMask))
			{
				// A collider counts when the circle reaches its bounds box, so a round collider
				// can be hit near a box corner that Unity, testing the true shape, would miss.
				Bounds b = c.bounds;
				Vector2 closest = b.ClosestPoint(point);
				if ((closest - point).sqrMagnitude <= radius * radius)
					found.Add(c);
			}
			return found.ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			var best = new RaycastHit2D();
			float bestT = float.PositiveInfinity;
			foreach (Collider2D c in Colliders(layerMask))
			{
				// Rays also test only the bounds box, not the collider's own shape as in Unity.
				if (Intersect(c.bounds, origin, dir, distance, out float t, out Vector2 normal) && t < bestT)
				{
					bestT = t;
					best = new RaycastHit2D { m_Collider = c, point = origin + dir * t, normal = normal, distance = t };
				}
			}
			return best;
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			return Raycast(start, end - start, (end - start).magnitude, layerMask);
		}
		#endregion

		#region Shapes
		/// <summary>The enabled colliders of active objects on the mask's layers.</summary>
		static List<Collider2D> Colliders(int layerMask)
		{
			var list = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
					list.Add(c);
			return list;
		}

		static bool Overlaps(Bounds b, Vector2 min, Vector2 max)
		{
			Vector3 bMin = b.min, bMax = b.max;
			return bMin.x <= max.x && bMax.x >= min.x && bMin.y <= max.y && bMax.y >= min.y;
		}

		/// <summary>Slab test of a ray against the box; a ray starting inside hits at once, facing back.</summary>
		static bool Intersect(Bounds b, Vector2 origin, Vector2 dir, float distance, out float t, out Vector2 normal)
		{
			Vector3 min = b.min, max = b.max;
			float tMin = 0f, tMax = distance;
			normal = -dir;
			for (int axis = 0; axis < 2; axis++)
			{
				float o = axis == 0 ? origin.x : origin.y;
				float d = axis == 0 ? dir.x : dir.y;
				float lo = axis == 0 ? min.x : min.y;
				float hi = axis == 0 ? max.x : max.y;
				if (Mathf.Abs(d) < 1E-08f)
				{
					if (o < lo || o > hi)
					{
						t = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				float sign = -1f;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
					sign = 1f;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					normal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign);
				}
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax)
				{
					t = 0f;
					return false;
				}
			}
			t = tMin;
			return true;
		}
		#endregion

		#region Simulation
		/// <summary>One fixed step: rigidbodies move, then trigger enters are sent.</summary>
		static void Simulate()
		{
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
				body.Step(Time.fixedDeltaTime);

			List<Collider2D> colliders = Colliders(~0);
			var touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
			var entered = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					// Unlike Unity, which sends trigger messages only when one of the two objects
					// has a Rigidbody2D, two colliders with no body trigger here too, and no Stay
					// or Exit message is ever sent.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					Bounds bb = b.bounds;
					if (!Overlaps(a.bounds, bb.min, bb.max)) continue;
					touching.Add((a, b));
					if (!s_Touching.Contains((a, b))) entered.Add((a, b));
				}
			}
			s_Touching = touching;

			foreach ((Collider2D a, Collider2D b) in entered)
			{
				if (a && b) EngineLoop.SendMessage(a.gameObject, "OnTriggerEnter2D", b);
				if (a && b) EngineLoop.SendMessage(b.gameObject, "OnTriggerEnter2D", a);
			}
		}

		/// <summary>Unordered pairs by reference, so ended colliders never match live ones.</summary>
		sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
		{
			public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) =>
				(ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) ||
				(ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));

			public int GetHashCode((Collider2D, Collider2D) pair) =>
				System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(pair.Item1) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(pair.Item2);
		}
		#endregion
	}
}
