// Stand-in of the Unity engine's math types (no registry serves Unity): left-handed, y up, degrees, Euler order Z, X, Y.
using System;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		/// <summary>Turns the direction from a to b and blends the lengths.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float la = a.magnitude, lb = b.magnitude;
			if (la < 1e-6f || lb < 1e-6f) return Lerp(a, b, t);
			Vector3 na = a / la, nb = b / lb;
			float dot = Mathf.Clamp(Dot(na, nb), -1f, 1f);
			float omega = (float)Math.Acos(dot);
			Vector3 dir;
			if (omega < 1e-4f) dir = Lerp(na, nb, t).normalized;
			else { float s = Mathf.Sin(omega); dir = na * (Mathf.Sin((1 - t) * omega) / s) + nb * (Mathf.Sin(t * omega) / s); }
			return dir * (la + (lb - la) * t);
		}
		public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		static Quaternion AngleAxis(float deg, Vector3 axis)
		{
			float h = deg * Mathf.Deg2Rad / 2; float s = Mathf.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(h));
		}
		/// <summary>Z first, then X, then Y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
		public Vector3 eulerAngles
		{
			get
			{
				// Rows of the rotation matrix of Ry * Rx * Rz.
				float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
				float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), m20 = 2 * (x * z - w * y), m00 = 1 - 2 * (y * y + z * z);
				float ex = (float)Math.Asin(Mathf.Clamp(-m12, -1, 1)), ey, ez;
				if (Math.Abs(m12) < 0.99999f) { ey = (float)Math.Atan2(m02, m22); ez = (float)Math.Atan2(m10, m11); }
				else { ey = (float)Math.Atan2(-m20, m00); ez = 0; }
				return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
			}
			set { this = Euler(value); }
		}
		static float Wrap(float a) { a %= 360f; if (a < 0) a += 360f; return a >= 359.9999f ? 0 : a; }
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), new N.Quaternion(q.x, q.y, q.z, q.w));
			return new Vector3(r.X, r.Y, r.Z);
		}
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			var r = N.Quaternion.Slerp(new N.Quaternion(a.x, a.y, a.z, a.w), new N.Quaternion(b.x, b.y, b.z, b.w), Mathf.Clamp01(t));
			r = N.Quaternion.Normalize(r);
			return new Quaternion(r.X, r.Y, r.Z, r.W);
		}
		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = forward.normalized;
			if (f == Vector3.zero) return identity;
			Vector3 r = Vector3.Cross(up, f).normalized;
			if (r == Vector3.zero) r = new Vector3(1, 0, 0);
			Vector3 u = Vector3.Cross(f, r);
			// Columns r, u, f; the matrix is handed to System.Numerics in its row-vector layout.
			var m = new N.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1);
			var q = N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(m));
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}
		/// <summary>
		/// Prints the Euler angles from eulerAngles, unlike Unity, whose Quaternion.ToString prints
		/// the four components x, y, z and w.
		/// </summary>
		public override string ToString() { return eulerAngles.ToString(); }
	}

	public struct Matrix4x4
	{
		/// <summary>
		/// The elements live in one array that is made on first use. Once it exists, a copy of this
		/// struct shares it, so setting an element through either copy changes both. Unity's
		/// Matrix4x4 differs: its sixteen elements are fields that are copied with the struct.
		/// </summary>
		float[] m;
		float[] M { get { return m ?? (m = new float[16]); } }
		public float this[int row, int column] { get { return M[row * 4 + column]; } set { M[row * 4 + column] = value; } }
		public float m00 { get { return this[0, 0]; } }
		public float m11 { get { return this[1, 1]; } }
		public static Matrix4x4 identity { get { var r = new Matrix4x4(); for (int i = 0; i < 4; i++) r[i, i] = 1; return r; } }
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var r = new Matrix4x4();
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) { float s = 0; for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j]; r[i, j] = s; }
			return r;
		}
		public static Matrix4x4 TRS(Vector3 p, Quaternion q, Vector3 s)
		{
			var r = identity;
			Vector3 cx = q * new Vector3(s.x, 0, 0), cy = q * new Vector3(0, s.y, 0), cz = q * new Vector3(0, 0, s.z);
			r[0, 0] = cx.x; r[1, 0] = cx.y; r[2, 0] = cx.z;
			r[0, 1] = cy.x; r[1, 1] = cy.y; r[2, 1] = cy.z;
			r[0, 2] = cz.x; r[1, 2] = cz.y; r[2, 2] = cz.z;
			r[0, 3] = p.x; r[1, 3] = p.y; r[2, 3] = p.z;
			return r;
		}
		public Matrix4x4 inverse
		{
			get
			{
				var n = new N.Matrix4x4(this[0, 0], this[0, 1], this[0, 2], this[0, 3], this[1, 0], this[1, 1], this[1, 2], this[1, 3],
					this[2, 0], this[2, 1], this[2, 2], this[2, 3], this[3, 0], this[3, 1], this[3, 2], this[3, 3]);
				N.Matrix4x4.Invert(n, out var i);
				var r = new Matrix4x4();
				float[] v = { i.M11, i.M12, i.M13, i.M14, i.M21, i.M22, i.M23, i.M24, i.M31, i.M32, i.M33, i.M34, i.M41, i.M42, i.M43, i.M44 };
				for (int k = 0; k < 16; k++) r.M[k] = v[k];
				return r;
			}
		}
		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3],
				this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3],
				this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]);
		}
		/// <summary>A full projective multiply, divided by w.</summary>
		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector3 r = MultiplyPoint3x4(p);
			float w = this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3];
			return r / w;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color operator *(Color c, float d) { return new Color(c.r * d, c.g * d, c.b * d, c.a * d); }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		public override string ToString() { return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")"; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		/// <summary>
		/// Prints the raw float values, unlike Unity, which formats each value to two decimals.
		/// </summary>
		public override string ToString() { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
	}

	public struct Bounds
	{
		public Vector3 min, max;
		/// <summary>
		/// Takes the corners min and max, unlike Unity's Bounds constructor, which takes the center
		/// and the size. Here center and size are derived from the corners.
		/// </summary>
		public Bounds(Vector3 min, Vector3 max) { this.min = min; this.max = max; }
		public Vector3 center { get { return (min + max) / 2; } }
		public Vector3 size { get { return max - min; } }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		/// <summary>
		/// A public field that holds the very array given to the constructor, unlike Unity, where
		/// keys is a property that hands out and takes copies.
		/// </summary>
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		/// <summary>Cubic Hermite between keys; the end keys' values outside them.</summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			float dt = k1.time - k0.time, t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * k0.value + (t3 - 2 * t2 + t) * dt * k0.outTangent
				+ (-2 * t3 + 3 * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
		}
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		public static float value { get { return (float)rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		/// <summary>The top is excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
}
