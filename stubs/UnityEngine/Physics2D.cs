// Stand-in for UnityEngine's Physics2D and RaycastHit2D (the engine cannot be had here): rays
// against the boxes of active BoxCollider2Ds, and trigger-enter messages after each fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
		{
			this.collider = collider;
			this.point = point;
			this.distance = distance;
		}

		public Collider2D collider { get; }
		public Vector2 point { get; }
		public float distance { get; }
	}

	public static class Physics2D
	{
		#region Boxes
		// A collider's box in the world's xy plane: centre c and half side vectors a (local x) and b (local y).
		struct Box
		{
			public BoxCollider2D collider;
			public double cx, cy, ax, ay, bx, by;

			public Box(BoxCollider2D col)
			{
				collider = col;
				Transform tr = col.transform;
				Vector3 c = tr.TransformPoint(col.offset);
				Vector3 a = tr.TransformPoint(col.offset + new Vector2(col.size.x / 2f, 0f)) - c;
				Vector3 b = tr.TransformPoint(col.offset + new Vector2(0f, col.size.y / 2f)) - c;
				cx = c.x; cy = c.y; ax = a.x; ay = a.y; bx = b.x; by = b.y;
			}

			// Distance along the (unit) ray to where it enters the box. A ray starting inside hits at
			// once; one that leaves the box at once (from on a side or a hair inside it, outwards) misses it.
			public bool Raycast(Vector2 o, Vector2 d, float maxDistance, out double t)
			{
				t = 0;
				double det = ax * by - ay * bx;
				if (Math.Abs(det) < 1e-12) return false;
				// Box-local coordinates (u, v) in [-1, 1] of the origin and of the direction.
				double px = o.x - cx, py = o.y - cy;
				double u = (px * by - py * bx) / det, v = (ax * py - ay * px) / det;
				double du = (d.x * by - d.y * bx) / det, dv = (ax * d.y - ay * d.x) / det;
				double enter = double.NegativeInfinity, exit = double.PositiveInfinity;
				if (!Slab(u, du, ref enter, ref exit) || !Slab(v, dv, ref enter, ref exit)) return false;
				if (enter > exit || exit < 1e-5 || enter > maxDistance) return false;
				t = Math.Max(enter, 0);
				return true;
			}

			// Narrows [enter, exit] to where p + t dp lies in [-1, 1].
			static bool Slab(double p, double dp, ref double enter, ref double exit)
			{
				if (Math.Abs(dp) < 1e-12) return Math.Abs(p) <= 1;
				enter = Math.Max(enter, ((dp > 0 ? -1 : 1) - p) / dp);
				exit = Math.Min(exit, ((dp > 0 ? 1 : -1) - p) / dp);
				return true;
			}

			// Separating-axis test of two boxes: the axes are the normals of their sides.
			public static bool Overlap(in Box p, in Box q)
			{
				double dx = q.cx - p.cx, dy = q.cy - p.cy;
				double[] axes = { -p.ay, p.ax, -p.by, p.bx, -q.ay, q.ax, -q.by, q.bx };
				for (int i = 0; i < axes.Length; i += 2)
				{
					double nx = axes[i], ny = axes[i + 1];
					double rp = Math.Abs(p.ax * nx + p.ay * ny) + Math.Abs(p.bx * nx + p.by * ny);
					double rq = Math.Abs(q.ax * nx + q.ay * ny) + Math.Abs(q.bx * nx + q.by * ny);
					if (Math.Abs(dx * nx + dy * ny) > rp + rq) return false;
				}
				return true;
			}
		}

		static List<Box> ActiveBoxes()
		{
			List<Box> boxes = new List<Box>();
			foreach (BoxCollider2D col in Object.FindObjectsOfType<BoxCollider2D>())
			{
				if (col.enabled) boxes.Add(new Box(col));
			}
			return boxes;
		}
		#endregion

		#region Raycast
		// Every box on the layers of the mask that the ray meets within distance, nearest first.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 d = direction.normalized;
			if (d.sqrMagnitude == 0f) return hits.ToArray();
			foreach (Box box in ActiveBoxes())
			{
				if ((layerMask & (1 << box.collider.gameObject.layer)) == 0) continue;
				if (!box.Raycast(origin, d, distance, out double t)) continue;
				Vector2 point = new Vector2((float)(origin.x + d.x * t), (float)(origin.y + d.y * t));
				hits.Add(new RaycastHit2D(box.collider, point, (float)t));
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		#endregion

		#region Triggers
		// Pairs overlapping at the last call (Object's equality is by reference for live objects).
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		// Called by the engine loop after each fixed step: OnTriggerEnter2D to both GameObjects of
		// each pair that newly overlaps, where at least one collider is a trigger.
		internal static void ProcessTriggers()
		{
			List<Box> boxes = ActiveBoxes();
			HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			List<(BoxCollider2D, BoxCollider2D)> entered = new List<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider2D a = boxes[i].collider, b = boxes[j].collider;
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
					if (!Box.Overlap(boxes[i], boxes[j])) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b)) && !touching.Contains((b, a))) entered.Add((a, b));
				}
			}
			touching = now;
			foreach ((BoxCollider2D a, BoxCollider2D b) in entered)
			{
				a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
			}
		}
		#endregion
	}
}
