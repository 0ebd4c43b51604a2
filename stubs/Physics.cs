// Stand-in for the Unity engine (not the real thing): 2D physics with axis-aligned boxes. Bodies fall
// and stop at solid colliders that have no body; triggers report when they start and stop overlapping.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeAll = 7 }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		public RigidbodyConstraints2D constraints;
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal abstract Vector2 size2 { get; }
		internal Vector2 center => (Vector2)transform.position + new Vector2(offset.x * transform.localScale.x, offset.y * transform.localScale.y);
		internal Vector2 half => new Vector2(Math.Abs(size2.x * transform.localScale.x), Math.Abs(size2.y * transform.localScale.y)) * 0.5f;
		internal bool on => enabled && gameObject.activeInHierarchy;
		public bool IsTouchingLayers(int layerMask) => on && Physics2D.All().Any(c => c.gameObject != gameObject && (layerMask & 1 << c.gameObject.layer) != 0 && Physics2D.Overlap(this, c, 0.01f));
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 size2 => size;
	}

	public class CapsuleCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 size2 => size;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2 size2 => new Vector2(2 * radius, 2 * radius);
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		internal static HashSet<(Collider2D, Collider2D)> inside = new HashSet<(Collider2D, Collider2D)>();

		internal static IEnumerable<Collider2D> All() => Host.objects.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.on);

		internal static bool Overlap(Collider2D a, Collider2D b, float margin)
		{
			Vector2 d = a.center - b.center, h = a.half + b.half;
			return Math.Abs(d.x) < h.x + margin && Math.Abs(d.y) < h.y + margin;
		}

		static float At(Vector2 v, int axis) => axis == 0 ? v.x : v.y;
		static Vector3 Along(int axis, float f) => axis == 0 ? new Vector3(f, 0, 0) : new Vector3(0, f, 0);

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => All().Where(c =>
		{
			float dx = Math.Max(Math.Abs(point.x - c.center.x) - c.half.x, 0), dy = Math.Max(Math.Abs(point.y - c.center.y) - c.half.y, 0);
			return dx * dx + dy * dy <= radius * radius;
		}).ToArray();

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			direction = direction * (1 / direction.magnitude);
			foreach (Collider2D c in All().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
			{
				float near = 0, far = distance;
				for (int i = 0; i < 2 && near <= far; i++)
				{
					float o = At(origin, i), d = At(direction, i), lo = At(c.center - c.half, i), hi = At(c.center + c.half, i);
					if (Math.Abs(d) < 1e-6f)
					{
						far = o < lo || o > hi ? -1 : far;
						continue;
					}
					near = Math.Max(near, Math.Min((lo - o) / d, (hi - o) / d));
					far = Math.Min(far, Math.Max((lo - o) / d, (hi - o) / d));
				}
				if (near <= far && (hit.collider == null || near < (hit.point - origin).magnitude))
				{
					hit = new RaycastHit2D { point = origin + direction * near, collider = c };
				}
			}
			return hit;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody2D rb in Host.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(rb => rb != null).ToList())
			{
				rb.velocity.y -= 9.81f * rb.gravityScale * dt;
				for (int axis = 0; axis < 2; axis++)
				{
					Move(rb, axis, dt);
				}
			}
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			List<Collider2D> all = All().ToList();
			foreach (Collider2D a in all)
			{
				// Pairs are found whether or not either side has a Rigidbody2D, while Unity sends
				// trigger messages only when one of the two has one; solid contacts send no
				// OnCollisionEnter2D here.
				foreach (Collider2D b in all.Where(b => b.gameObject != a.gameObject && (a.isTrigger || b.isTrigger) && Overlap(a, b, 0)))
				{
					now.Add((a, b));
				}
			}
			// Only enter and exit are sent; Unity also sends OnTriggerStay2D each step while a
			// pair overlaps.
			foreach ((Collider2D a, Collider2D b) in now.Except(inside))
			{
				Host.Send(a.gameObject, "OnTriggerEnter2D", b);
			}
			foreach ((Collider2D a, Collider2D b) in inside.Except(now))
			{
				Host.Send(a.gameObject, "OnTriggerExit2D", b);
			}
			inside = now;
		}

		// Moves a body along one axis; a solid collider of it that crosses the face of a solid
		// collider without a body is put back against that face, and the velocity across it ends.
		static void Move(Rigidbody2D rb, int axis, float dt)
		{
			if (((int)rb.constraints & (1 << axis)) != 0)
			{
				rb.velocity = axis == 0 ? rb.velocity with { x = 0 } : rb.velocity with { y = 0 };
				return;
			}
			float d = At(rb.velocity, axis) * dt, back = 0;
			rb.transform.position += Along(axis, d);
			foreach (Collider2D a in rb.GetComponents<Collider2D>().Where(c => c.on && !c.isTrigger))
			{
				foreach (Collider2D b in All().Where(b => !b.isTrigger && b.GetComponent<Rigidbody2D>() == null && Overlap(a, b, 0)))
				{
					float ac = At(a.center, axis), ah = At(a.half, axis), bc = At(b.center, axis), bh = At(b.half, axis);
					if (d > 0 && ac + ah - d <= bc - bh + 1e-4f)
					{
						back = Math.Min(back, bc - bh - ac - ah);
					}
					if (d < 0 && ac - ah - d >= bc + bh - 1e-4f)
					{
						back = Math.Max(back, bc + bh - ac + ah);
					}
				}
			}
			if (back != 0)
			{
				rb.transform.position += Along(axis, back);
				rb.velocity = axis == 0 ? rb.velocity with { x = 0 } : rb.velocity with { y = 0 };
			}
		}
	}
}
