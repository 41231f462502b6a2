// Stand-in for Unity 4's physics (UnityEngine): query-only. Sphere, box, capsule and mesh colliders
// (a mesh counts as its box) answer Raycast, SphereCast (a ray against the shapes grown by the
// radius), OverlapSphere and ClosestPointOnBounds; a Rigidbody moves by its velocity under gravity.
// Contacts are not simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public abstract class Collider : Component
	{
		internal bool Active { get { return !destroyed && gameObject.activeInHierarchy; } }

		public abstract Bounds bounds { get; }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		/// <summary>Distance along a normalised ray to the shape grown by grow; false when the ray
		/// misses or starts inside.</summary>
		internal abstract bool Intersect(Vector3 origin, Vector3 direction, float grow, out float distance, out Vector3 normal);
		/// <summary>Distance from a point to the shape, 0 inside.</summary>
		internal abstract float Distance(Vector3 point);

		internal static bool SphereRay(Vector3 center, float radius, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 m = origin - center;
			float c = Vector3.Dot(m, m) - radius * radius;
			if (c <= 0f)
			{
				return false;
			}
			float b = Vector3.Dot(m, direction);
			float discriminant = b * b - c;
			if (b > 0f || discriminant < 0f)
			{
				return false;
			}
			distance = -b - Mathf.Sqrt(discriminant);
			normal = (origin + direction * distance - center).normalized;
			return true;
		}

		internal static bool BoxRay(Vector3 center, Quaternion rotation, Vector3 half, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Quaternion inverse = Quaternion.Inverse(rotation);
			Vector3 o = inverse * (origin - center), d = inverse * direction;
			distance = 0f;
			normal = Vector3.zero;
			if (Mathf.Abs(o.x) < half.x && Mathf.Abs(o.y) < half.y && Mathf.Abs(o.z) < half.z)
			{
				return false;
			}
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-08f)
				{
					if (Mathf.Abs(o[i]) > half[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > near)
				{
					near = t1;
					axis = i;
				}
				far = Mathf.Min(far, t2);
			}
			if (axis < 0 || near > far || near < 0f)
			{
				return false;
			}
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			distance = near;
			normal = rotation * n;
			return true;
		}

		internal static float BoxDistance(Vector3 center, Quaternion rotation, Vector3 half, Vector3 point)
		{
			Vector3 p = Quaternion.Inverse(rotation) * (point - center);
			Vector3 q = new Vector3(Mathf.Max(Mathf.Abs(p.x) - half.x, 0f), Mathf.Max(Mathf.Abs(p.y) - half.y, 0f), Mathf.Max(Mathf.Abs(p.z) - half.z, 0f));
			return q.magnitude;
		}

		internal static Bounds BoxBounds(Vector3 center, Quaternion rotation, Vector3 half)
		{
			Vector3 x = rotation * new Vector3(half.x, 0, 0), y = rotation * new Vector3(0, half.y, 0), z = rotation * new Vector3(0, 0, half.z);
			Vector3 extents = new Vector3(
				Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
				Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
				Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
			return new Bounds(center, extents * 2f);
		}

		internal Vector3 AbsScale
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		float WorldRadius { get { Vector3 s = AbsScale; return radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)); } }

		public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }

		internal override bool Intersect(Vector3 origin, Vector3 direction, float grow, out float distance, out Vector3 normal)
		{
			return SphereRay(WorldCenter, WorldRadius + grow, origin, direction, out distance, out normal);
		}

		internal override float Distance(Vector3 point) { return Mathf.Max(0f, (point - WorldCenter).magnitude - WorldRadius); }
	}

	/// <summary>The box shape that BoxCollider and MeshCollider share; it is not a Unity type.</summary>
	public abstract class BoxShapedCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		Vector3 Half { get { return Vector3.Scale(size * 0.5f, AbsScale); } }

		public override Bounds bounds { get { return BoxBounds(transform.TransformPoint(center), transform.rotation, Half); } }

		internal override bool Intersect(Vector3 origin, Vector3 direction, float grow, out float distance, out Vector3 normal)
		{
			return BoxRay(transform.TransformPoint(center), transform.rotation, Half + Vector3.one * grow, origin, direction, out distance, out normal);
		}

		internal override float Distance(Vector3 point) { return BoxDistance(transform.TransformPoint(center), transform.rotation, Half, point); }
	}

	public class BoxCollider : BoxShapedCollider
	{
	}

	/// <summary>A mesh collider counts as its mesh's box.</summary>
	public class MeshCollider : BoxShapedCollider
	{
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>0, 1, 2: the X, Y or Z axis.</summary>
		public int direction = 1;

		void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = AbsScale, axis = Vector3.zero;
			axis[direction] = 1f;
			float other = direction == 0 ? Mathf.Max(s.y, s.z) : (direction == 1 ? Mathf.Max(s.x, s.z) : Mathf.Max(s.x, s.y));
			r = radius * other;
			float half = Mathf.Max(0f, height * s[direction] * 0.5f - r);
			Vector3 c = transform.TransformPoint(center), worldAxis = transform.rotation * axis;
			a = c - worldAxis * half;
			b = c + worldAxis * half;
		}

		static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len = Vector3.Dot(ab, ab);
			return len < 1E-10f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 a, b;
				float r;
				Segment(out a, out b, out r);
				Bounds result = new Bounds(a, Vector3.one * r * 2f);
				result.Encapsulate(b - Vector3.one * r);
				result.Encapsulate(b + Vector3.one * r);
				return result;
			}
		}

		internal override float Distance(Vector3 point)
		{
			Vector3 a, b;
			float r;
			Segment(out a, out b, out r);
			return Mathf.Max(0f, (point - ClosestOnSegment(a, b, point)).magnitude - r);
		}

		internal override bool Intersect(Vector3 origin, Vector3 dir, float grow, out float distance, out Vector3 normal)
		{
			Vector3 a, b;
			float r;
			Segment(out a, out b, out r);
			r += grow;
			distance = float.PositiveInfinity;
			normal = Vector3.zero;
			if ((origin - ClosestOnSegment(a, b, origin)).magnitude < r)
			{
				return false;
			}
			float t;
			Vector3 n;
			if (SphereRay(a, r, origin, dir, out t, out n) && t < distance) { distance = t; normal = n; }
			if (SphereRay(b, r, origin, dir, out t, out n) && t < distance) { distance = t; normal = n; }
			Vector3 axis = b - a;
			float length = axis.magnitude;
			if (length > 1E-05f)
			{
				axis /= length;
				Vector3 m = origin - a;
				Vector3 dPerp = dir - axis * Vector3.Dot(dir, axis), mPerp = m - axis * Vector3.Dot(m, axis);
				float qa = Vector3.Dot(dPerp, dPerp), qb = 2f * Vector3.Dot(dPerp, mPerp), qc = Vector3.Dot(mPerp, mPerp) - r * r;
				float disc = qb * qb - 4f * qa * qc;
				if (qa > 1E-10f && disc >= 0f)
				{
					t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
					float along = Vector3.Dot(m + dir * t, axis);
					if (t >= 0f && along >= 0f && along <= length && t < distance)
					{
						distance = t;
						Vector3 p = origin + dir * t;
						normal = (p - (a + axis * along)).normalized;
					}
				}
			}
			return !float.IsPositiveInfinity(distance);
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static bool Cast(Vector3 origin, Vector3 direction, float grow, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			direction = direction.normalized;
			if (direction == Vector3.zero)
			{
				return false;
			}
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in Engine.colliders.ToArray())
			{
				float distance;
				Vector3 normal;
				if (c.Active && ((1 << c.gameObject.layer) & layerMask) != 0
					&& c.Intersect(origin, direction, grow, out distance, out normal) && distance <= best)
				{
					best = distance;
					found = true;
					hit.distance = distance;
					hit.normal = normal;
					hit.point = origin + direction * distance - normal * grow;
					hit.collider = c;
				}
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, 0f, distance, layerMask, out hitInfo);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Cast(origin, direction, 0f, distance, DefaultRaycastLayers, out hitInfo);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Cast(origin, direction, 0f, distance, layerMask, out hit);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Cast(ray.origin, ray.direction, 0f, Mathf.Infinity, DefaultRaycastLayers, out hitInfo);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, 0f, distance, layerMask, out hitInfo);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, radius, distance, layerMask, out hitInfo);
		}
		public static bool SphereCast(Ray ray, float radius, float distance, int layerMask)
		{
			RaycastHit hit;
			return Cast(ray.origin, ray.direction, radius, distance, layerMask, out hit);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Engine.colliders.ToArray())
			{
				if (c.Active && ((1 << c.gameObject.layer) & layerMask) != 0 && c.Distance(position) <= radius)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		bool sleeping;
		int slowSteps;

		public bool IsSleeping() { return sleeping; }

		/// <summary>One fixed step: gravity, drag, motion; a body that stays slow falls asleep.</summary>
		internal void Step(float dt)
		{
			if (isKinematic || sleeping || !gameObject.activeInHierarchy)
			{
				return;
			}
			velocity += Physics.gravity * dt;
			velocity *= Mathf.Max(0f, 1f - drag * dt);
			angularVelocity *= Mathf.Max(0f, 1f - angularDrag * dt);
			transform.position += velocity * dt;
			if (angularVelocity.sqrMagnitude > 1E-08f)
			{
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
			}
			slowSteps = velocity.sqrMagnitude < 0.005f && angularVelocity.sqrMagnitude < 0.01f ? slowSteps + 1 : 0;
			sleeping = slowSteps > 10;
		}
	}
}
