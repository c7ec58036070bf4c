// Stand-in for Unity's UnityEngine.Collider, BoxCollider, SphereCollider, MeshCollider, Physics and RaycastHit
// (engine stand-in; not the real engine). Colliders are axis-aligned boxes (spheres between themselves) in world space,
// from the transform's position, rotation and lossyScale. Each frame after LateUpdate every pair of enabled colliders on
// active objects, at least one a trigger, that starts overlapping gets OnTriggerEnter (both sides, each the other's
// collider) and OnTriggerExit when it stops. Unity needs a Rigidbody on one side; this stand-in does not. Colliders on
// the same object, or on an object and one of its ancestors, do not touch each other (as a compound body).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Colliders are reduced to world-space boxes that feed two checks: Raycast tests each live
	/// collider's box against a ray, and TriggerPass sorts all boxes by their x minimum and
	/// remembers overlapping trigger pairs between frames in a static contact table.
	/// </summary>
	public class Collider : Component
	{
		internal bool mEnabled = true;
		internal bool mIsTrigger;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public bool isTrigger { get { return mIsTrigger; } set { mIsTrigger = value; } }

		public Bounds bounds { get { return new Bounds(WorldCenter(), WorldExtents() * 2f); } }

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalHalfSize { get { return new Vector3(0.5f, 0.5f, 0.5f); } }

		internal Vector3 WorldCenter() { return transform.TransformPoint(LocalCenter); }

		internal virtual Vector3 WorldExtents()
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Vector3 h = LocalHalfSize;
			Quaternion r = t.rotation;
			Vector3 ax = r * new Vector3(h.x * s.x, 0f, 0f);
			Vector3 ay = r * new Vector3(0f, h.y * s.y, 0f);
			Vector3 az = r * new Vector3(0f, 0f, h.z * s.z);
			return new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
		}

		internal bool Live { get { return !mIsDestroyed && mEnabled && mGameObject != null && mGameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		internal Vector3 mCenter = Vector3.zero;
		internal Vector3 mSize = Vector3.one;

		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 size { get { return mSize; } set { mSize = value; } }

		internal override Vector3 LocalCenter { get { return mCenter; } }
		internal override Vector3 LocalHalfSize { get { return mSize * 0.5f; } }
	}

	public class SphereCollider : Collider
	{
		internal Vector3 mCenter = Vector3.zero;
		internal float mRadius = 0.5f;

		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public float radius { get { return mRadius; } set { mRadius = value; } }

		internal override Vector3 LocalCenter { get { return mCenter; } }

		internal float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return mRadius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}

		internal override Vector3 WorldExtents()
		{
			float r = WorldRadius();
			return new Vector3(r, r, r);
		}
	}

	// Named by the tk2d stand-in; a unit box like a plain Collider.
	public class MeshCollider : Collider
	{
	}

	public struct RaycastHit
	{
		internal Vector3 mPoint;
		internal float mDistance;
		internal Collider mCollider;

		public Vector3 point { get { return mPoint; } }
		public float distance { get { return mDistance; } }
		public Collider collider { get { return mCollider; } }
		public Transform transform { get { return mCollider != null ? mCollider.transform : null; } }
	}

	public static class Physics
	{
		private static readonly Dictionary<long, KeyValuePair<Collider, Collider>> sContacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		// Nearest collider on the masked layers hit by the ray (a ray starting inside a collider does not hit it, as Unity).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = distance;
			bool found = false;
			foreach (Collider c in Engine.LiveComponents<Collider>())
			{
				if (!c.Live || (layerMask & (1 << c.mGameObject.layer)) == 0) continue;
				float t;
				// A SphereCollider is tested here as the cube around it, so a ray that passes that
				// cube's corner regions counts as a hit, where Unity tests the sphere itself and
				// reports none.
				if (!RayBox(origin, dir, c.WorldCenter(), c.WorldExtents(), out t) || t > best) continue;
				best = t;
				found = true;
				hitInfo.mCollider = c;
				hitInfo.mDistance = t;
				hitInfo.mPoint = origin + dir * t;
			}
			return found;
		}

		private static bool RayBox(Vector3 o, Vector3 d, Vector3 center, Vector3 ext, out float hit)
		{
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			hit = 0f;
			for (int i = 0; i < 3; i++)
			{
				float lo = center[i] - ext[i], hi = center[i] + ext[i];
				if (Math.Abs(d[i]) < 1E-9f)
				{
					if (o[i] < lo || o[i] > hi) return false;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			if (tMin < 0f) return false;
			hit = tMin;
			return true;
		}

		private struct Box
		{
			public Collider Collider;
			public Vector3 Min;
			public Vector3 Max;
		}

		private static bool Overlap(Box a, Box b)
		{
			if (a.Min.y > b.Max.y || a.Max.y < b.Min.y || a.Min.z > b.Max.z || a.Max.z < b.Min.z) return false;
			SphereCollider sa = a.Collider as SphereCollider, sb = b.Collider as SphereCollider;
			if (sa != null && sb != null)
			{
				float r = sa.WorldRadius() + sb.WorldRadius();
				return (sa.WorldCenter() - sb.WorldCenter()).sqrMagnitude <= r * r;
			}
			return true;
		}

		private static bool Related(Collider a, Collider b)
		{
			Transform ta = a.transform, tb = b.transform;
			return ta.IsChildOf(tb) || tb.IsChildOf(ta);
		}

		private static long Key(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID(); }

		internal static void TriggerPass()
		{
			// World boxes once per frame, swept along x.
			List<Box> boxes = new List<Box>();
			foreach (Collider c in Engine.LiveComponents<Collider>())
			{
				if (!c.Live) continue;
				Vector3 center = c.WorldCenter(), ext = c.WorldExtents();
				boxes.Add(new Box { Collider = c, Min = center - ext, Max = center + ext });
			}
			boxes.Sort((x, y) => x.Min.x.CompareTo(y.Min.x));
			List<KeyValuePair<Collider, Collider>> enters = new List<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> exits = new List<KeyValuePair<Collider, Collider>>();
			HashSet<long> touching = new HashSet<long>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count && boxes[j].Min.x <= boxes[i].Max.x; j++)
				{
					Collider a = boxes[i].Collider, b = boxes[j].Collider;
					if (!a.mIsTrigger && !b.mIsTrigger) continue;
					if (!Overlap(boxes[i], boxes[j]) || Related(a, b)) continue;
					if (a.GetInstanceID() > b.GetInstanceID()) { Collider tmp = a; a = b; b = tmp; }
					long key = Key(a, b);
					touching.Add(key);
					if (!sContacts.ContainsKey(key))
					{
						sContacts[key] = new KeyValuePair<Collider, Collider>(a, b);
						enters.Add(sContacts[key]);
					}
				}
			}
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> pair in new List<KeyValuePair<long, KeyValuePair<Collider, Collider>>>(sContacts))
			{
				if (touching.Contains(pair.Key)) continue;
				sContacts.Remove(pair.Key);
				exits.Add(pair.Value);
			}
			foreach (KeyValuePair<Collider, Collider> pair in enters) Send(pair, "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> pair in exits) Send(pair, "OnTriggerExit");
		}

		private static void Send(KeyValuePair<Collider, Collider> pair, string message)
		{
			Collider a = pair.Key, b = pair.Value;
			if (!a.mIsDestroyed && a.mGameObject.activeInHierarchy) Engine.SendTrigger(a.mGameObject, message, b);
			if (!b.mIsDestroyed && b.mGameObject.activeInHierarchy) Engine.SendTrigger(b.mGameObject, message, a);
		}

		internal static void Reset() { sContacts.Clear(); }
	}
}
