// Stand-in for the Unity engine's math types (Vector2, Vector3, Quaternion, Mathf, Random, Color,
// Rect, Plane, Ray, RaycastHit): only the members that the game's scripts call.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3 (0f, 0f, 0f);
		public static Vector3 one => new Vector3 (1f, 1f, 1f);
		public static Vector3 up => new Vector3 (0f, 1f, 0f);
		public static Vector3 down => new Vector3 (0f, -1f, 0f);
		public static Vector3 forward => new Vector3 (0f, 0f, 1f);
		public static Vector3 left => new Vector3 (-1f, 0f, 0f);
		public static Vector3 right => new Vector3 (1f, 0f, 0f);

		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt (sqrMagnitude);
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
		// Approximate, as the engine's: vectors closer than 1e-5 are equal.
		public static bool operator == (Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals (object other) => other is Vector3 v && this == v;
		public override int GetHashCode () => x.GetHashCode () ^ y.GetHashCode () << 2 ^ z.GetHashCode () >> 2;
		public override string ToString () => string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z);

		public static float Dot (Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01 (t);

		public static Vector3 Project (Vector3 vector, Vector3 onNormal)
		{
			float sqr = onNormal.sqrMagnitude;
			return sqr < 1e-12f ? zero : onNormal * (Dot (vector, onNormal) / sqr);
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 delta = target - current;
			float distance = delta.magnitude;
			return distance <= maxDistanceDelta || distance == 0f ? target : current + delta / distance * maxDistanceDelta;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion (0f, 0f, 0f, 1f);

		static Quaternion AngleAxis (float degrees, Vector3 axis)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin (half);
			return new Quaternion (axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos (half));
		}

		// Turns about z, then x, then y, as the engine does.
		public static Quaternion Euler (float x, float y, float z) => AngleAxis (y, Vector3.up) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
		public static Quaternion Euler (Vector3 euler) => Euler (euler.x, euler.y, euler.z);

		public static Quaternion Inverse (Quaternion q) => new Quaternion (-q.x, -q.y, -q.z, q.w);

		public static Quaternion LookRotation (Vector3 forward)
		{
			Vector3 f = forward.normalized;
			if (f == Vector3.zero)
				return identity;
			Vector3 r = Vector3.Cross (Vector3.up, f);
			if (r.sqrMagnitude < 1e-10f)
				r = Vector3.Cross (f, Vector3.forward);
			r = r.normalized;
			Vector3 u = Vector3.Cross (f, r);
			// The rotation whose columns are r, u and f, read back as a quaternion.
			float trace = r.x + u.y + f.z;
			if (trace > 0f) {
				float s = (float)Math.Sqrt (trace + 1f) * 2f;
				return new Quaternion ((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4f);
			}
			if (r.x > u.y && r.x > f.z) {
				float s = (float)Math.Sqrt (1f + r.x - u.y - f.z) * 2f;
				return new Quaternion (s / 4f, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z) {
				float s = (float)Math.Sqrt (1f + u.y - r.x - f.z) * 2f;
				return new Quaternion ((u.x + r.y) / s, s / 4f, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt (1f + f.z - r.x - u.y) * 2f;
			return new Quaternion ((f.x + r.z) / t, (f.y + u.z) / t, t / 4f, (r.y - u.x) / t);
		}

		static float Dot (Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			float cos = Dot (a, b);
			if (cos < 0f) {
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
				cos = -cos;
			}
			float wa = 1f - t, wb = t;
			if (cos < 0.9995f) {
				double angle = Math.Acos (cos), sin = Math.Sin (angle);
				wa = (float)(Math.Sin ((1f - t) * angle) / sin);
				wb = (float)(Math.Sin (t * angle) / sin);
			}
			Quaternion q = new Quaternion (a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float m = (float)Math.Sqrt (Dot (q, q));
			return new Quaternion (q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Vector3.Cross (u, v) * 2f;
			return v + t * q.w + Vector3.Cross (u, t);
		}

		// Approximate, as the engine's.
		public static bool operator == (Quaternion a, Quaternion b) => Math.Abs (Dot (a, b)) > 1f - 1e-6f;
		public static bool operator != (Quaternion a, Quaternion b) => !(a == b);
		public override bool Equals (object other) => other is Quaternion q && this == q;
		public override int GetHashCode () => x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode () ^ w.GetHashCode ();
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Abs (float f) => Math.Abs (f);
		public static float Sin (float f) => (float)Math.Sin (f);
		public static float Clamp01 (float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01 (t);
		public static float InverseLerp (float a, float b, float value) => a != b ? Clamp01 ((value - a) / (b - a)) : 0f;
		public static int RoundToInt (float f) => (int)Math.Round (f, MidpointRounding.ToEven);
		public static int FloorToInt (float f) => (int)Math.Floor (f);
		public static int Min (int a, int b) => Math.Min (a, b);
	}

	public static class Random
	{
		static System.Random generator = new System.Random ();

		public static void InitState (int seed) { generator = new System.Random (seed); }

		/// <summary>Whole numbers from min up to, not including, max.</summary>
		public static int Range (int min, int max) => max > min ? generator.Next (min, max) : min;
		public static float Range (float min, float max) => min + (max - min) * (float)generator.NextDouble ();

		public static Quaternion rotation {
			get {
				// A uniformly drawn unit quaternion.
				double u1 = generator.NextDouble (), u2 = generator.NextDouble () * 2 * Math.PI, u3 = generator.NextDouble () * 2 * Math.PI;
				double a = Math.Sqrt (1 - u1), b = Math.Sqrt (u1);
				return new Quaternion ((float)(a * Math.Sin (u2)), (float)(a * Math.Cos (u2)), (float)(b * Math.Sin (u3)), (float)(b * Math.Cos (u3)));
			}
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		// Approximate, as the engine's.
		public static bool operator == (Color x, Color y) => new Vector3 (x.r - y.r, x.g - y.g, x.b - y.b) == Vector3.zero && Math.Abs (x.a - y.a) < 1e-5f;
		public static bool operator != (Color x, Color y) => !(x == y);
		public override bool Equals (object other) => other is Color c && this == c;
		public override int GetHashCode () => r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode () ^ a.GetHashCode ();
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint (float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		public float distance;
	}

	public struct Plane
	{
		Vector3 normal;
		float distance;

		public Plane (Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot (normal, inPoint);
		}

		/// <summary>True when the ray meets the plane in front of its origin.</summary>
		public bool Raycast (Ray ray, out float enter)
		{
			float along = Vector3.Dot (ray.direction, normal);
			if (Mathf.Abs (along) < 1e-6f) {
				enter = 0f;
				return false;
			}
			enter = -(Vector3.Dot (ray.origin, normal) + distance) / along;
			return enter > 0f;
		}
	}
}
