// Stand-in for the Unity engine (UnityEngine): colliders, rigidbody, layers, raycasts and trigger overlaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point;
		internal float m_Distance;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Velocity here is a plain field that nothing in these physics calls reads, so setting it
		/// never moves the body, unlike a Unity Rigidbody, which the physics step moves.
		/// </summary>
		public Vector3 velocity;
	}

	/// <summary>A shape in world space: the base holds the transform maths, subclasses the shape.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal Vector3 WorldScale()
		{
			Vector3 s = transform.lossyScale;
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}

		internal Vector3 WorldPoint(Vector3 local)
		{
			return transform.position + transform.rotation * Vector3.Scale(local, WorldScale());
		}

		internal virtual bool RaycastShape(Ray ray, out float distance)
		{
			distance = 0f; return false;
		}

		internal virtual bool OverlapsSphere(Vector3 center, float radius) { return false; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return WorldPoint(center); } }

		internal float WorldRadius
		{
			get { Vector3 s = WorldScale(); return radius * Math.Max(s.x, Math.Max(s.y, s.z)); }
		}

		internal override bool RaycastShape(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction);
			float cc = Vector3.Dot(m, m) - r * r;
			// A ray that starts inside the shape does not hit it, as in the engine.
			if (cc <= 0f || b > 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			return true;
		}

		internal override bool OverlapsSphere(Vector3 c, float r)
		{
			float sum = r + WorldRadius;
			return (c - WorldCenter).sqrMagnitude <= sum * sum;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 WorldCenter { get { return WorldPoint(center); } }
		internal Vector3 HalfExtents { get { return Vector3.Scale(size, WorldScale()) * 0.5f; } }

		internal override bool RaycastShape(Ray ray, out float distance)
		{
			distance = 0f;
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (ray.origin - WorldCenter);
			Vector3 d = inv * ray.direction;
			Vector3 h = HalfExtents;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : (i == 1 ? o.y : o.z);
				float di = i == 0 ? d.x : (i == 1 ? d.y : d.z);
				float hi = i == 0 ? h.x : (i == 1 ? h.y : h.z);
				if (Math.Abs(di) < 1e-8f)
				{
					if (Math.Abs(oi) > hi) return false;
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			// Behind the origin, or the origin is inside the box.
			if (axis < 0 || tmin < 0f) return false;
			distance = tmin;
			return true;
		}

		internal override bool OverlapsSphere(Vector3 c, float r)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (c - WorldCenter);
			Vector3 h = HalfExtents;
			Vector3 q = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
			return (p - q).sqrMagnitude <= r * r;
		}

		// Separating axis test of two oriented boxes.
		internal bool OverlapsBox(BoxCollider other)
		{
			Quaternion ra = transform.rotation, rb = other.transform.rotation;
			Vector3[] a = { ra * Vector3.right, ra * Vector3.up, ra * Vector3.forward };
			Vector3[] b = { rb * Vector3.right, rb * Vector3.up, rb * Vector3.forward };
			Vector3 ha = HalfExtents, hb = other.HalfExtents;
			float[] ea = { ha.x, ha.y, ha.z }, eb = { hb.x, hb.y, hb.z };
			Vector3 t = other.WorldCenter - WorldCenter;
			List<Vector3> axes = new List<Vector3>(a);
			axes.AddRange(b);
			foreach (Vector3 ai in a)
				foreach (Vector3 bj in b)
					axes.Add(Vector3.Cross(ai, bj));
			foreach (Vector3 l in axes)
			{
				if (l.sqrMagnitude < 1e-8f) continue;
				float rA = 0f, rB = 0f;
				for (int i = 0; i < 3; i++)
				{
					rA += Math.Abs(Vector3.Dot(a[i] * ea[i], l));
					rB += Math.Abs(Vector3.Dot(b[i] * eb[i], l));
				}
				if (Math.Abs(Vector3.Dot(t, l)) > rA + rB) return false;
			}
			return true;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		// Pairs that overlapped at the last trigger check.
		static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

		static Physics()
		{
			StandIn.Resetting += () => overlaps.Clear();
		}

		static List<Collider> Live(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				list.Add(c);
			}
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Live(layerMask))
			{
				float d;
				if (!c.RaycastShape(ray, out d) || d > maxDistance) continue;
				if (found && d >= hitInfo.m_Distance) continue;
				found = true;
				hitInfo.m_Distance = d;
				hitInfo.m_Point = ray.GetPoint(d);
				hitInfo.m_Collider = c;
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider c in Live(layerMask))
				if (c.OverlapsSphere(position, radius)) return true;
			return false;
		}

		static bool Overlap(Collider a, Collider b)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null) return b.OverlapsSphere(sa.WorldCenter, sa.WorldRadius);
			if (sb != null) return a.OverlapsSphere(sb.WorldCenter, sb.WorldRadius);
			BoxCollider ba = a as BoxCollider, bb = b as BoxCollider;
			return ba != null && bb != null && ba.OverlapsBox(bb);
		}

		/// <summary>
		/// Called by the frame loop: a pair with a trigger that overlaps now and did not at the last
		/// check sends OnTriggerEnter to both GameObjects. Destroyed colliders drop out of the set.
		/// </summary>
		internal static void ProcessTriggers()
		{
			List<Collider> all = Live(AllLayers);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
					now.Add((a, b));
					if (!overlaps.Contains((a, b)) && !overlaps.Contains((b, a)))
						entered.Add((a, b));
				}
			}
			overlaps = now;
			foreach ((Collider a, Collider b) in entered)
			{
				if (a != null && b != null && a.gameObject.activeInHierarchy)
					a.gameObject.SendMessage("OnTriggerEnter", b);
				if (a != null && b != null && b.gameObject.activeInHierarchy)
					b.gameObject.SendMessage("OnTriggerEnter", a);
			}
		}
	}
}
