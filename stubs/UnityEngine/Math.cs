// Stand-in for Unity's maths types (vectors, Quaternion, Matrix4x4, Color, Rect, Bounds, Mathf, Random): plain replacement.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		/// <summary>
		/// Any index other than 0 gives y, where Unity throws for an index outside 0 and 1.
		/// </summary>
		public float this[int i] => i == 0 ? x : y;
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 up => new Vector2(0, 1);
		public float sqrMagnitude => x * x + y * y;
		public float magnitude => Mathf.Sqrt(sqrMagnitude);
		public Vector2 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Set(float newX, float newY) { x = newX; y = newY; }
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => a * d;
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		/// <summary>
		/// Any index other than 0 or 1 gives z, where Unity throws for an index outside 0 to 2.
		/// </summary>
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => Mathf.Sqrt(sqrMagnitude);
		public Vector3 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			var n = axis.normalized;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(h));
		}
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2 * (y * z - w * x), ex = Mathf.Asin(Mathf.Clamp(-m12, -1, 1)), ey, ez = 0;
				if (Mathf.Abs(m12) < 0.99999f)
				{
					ey = Mathf.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					ez = Mathf.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				else ey = Mathf.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
				return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
			}
			set { this = Euler(value); }
		}
		static float Wrap(float a) { a = a * Mathf.Rad2Deg % 360f; return a < 0 ? a + 360f : a; }

		static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		public static Quaternion Inverse(Quaternion q) { var n = Dot(q, q); return n == 0 ? q : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n); }
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
			var m = Mathf.Sqrt(Dot(q, q));
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z, a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			var t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
		public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
		public override bool Equals(object o) => o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
	}

	// Nothing here reads a matrix: SetTRS is what the code calls.
	public struct Matrix4x4
	{
		/// <summary>
		/// The arguments are ignored and the matrix holds no values, while Unity's SetTRS fills it
		/// from the position, rotation and scale.
		/// </summary>
		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color Lerp(Color x, Color y, float t) => x + (y - x) * Mathf.Clamp01(t);
		public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
		public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
		/// <summary>
		/// Components compare exactly here, while Unity's Color equality goes through Vector4
		/// equality and so allows a tiny tolerance.
		/// </summary>
		public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
		public static bool operator !=(Color x, Color y) => !(x == y);
		public override bool Equals(object o) => o is Color c && this == c;
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		static byte B(float f) => (byte)Mathf.Round(Mathf.Clamp01(f) * 255f);
		public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin => x;
		public float yMin => y;
		public float xMax => x + width;
		public float yMax => y + height;
		public Vector2 center => new Vector2(x + width / 2, y + height / 2);
		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI, Epsilon = float.Epsilon;
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int v) => Math.Abs(v);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float InverseLerp(float a, float b, float v) => a == b ? 0f : Clamp01((v - a) / (b - a));
		public static bool Approximately(float a, float b) => Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), Epsilon * 8f);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Asin(float f) => (float)Math.Asin(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		static int seedValue;
		public static int seed { get => seedValue; set { seedValue = value; rng = new System.Random(value); } }
		/// <summary>
		/// NextDouble stays below 1, so value and the float Range never reach their top, while
		/// Unity's value includes 1 and its float Range includes max.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * value;
		public static Vector2 insideUnitCircle { get { var a = Range(0f, 2f * Mathf.PI); var r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
	}
}
