// Stand-in for the Unity engine's math and colour types (Vector2, Vector3, Quaternion, Mathf, Rect,
// Color, Color32, Random): only what the scripts call. Quaternion math is System.Numerics'.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		public void Set(float newX, float newY)
		{
			x = newX;
			y = newY;
		}

		public void Normalize()
		{
			float length = magnitude;
			if (length > 1E-05f)
			{
				Set(x / length, y / length);
			}
			else
			{
				Set(0, 0);
			}
		}

		public static Vector2 operator -(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public override string ToString()
		{
			return string.Format("({0:F2}, {1:F2})", x, y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public static readonly Vector3 zero = new Vector3(0, 0, 0);

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public void Set(float newX, float newY, float newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		internal Numerics.Vector3 ToNumerics()
		{
			return new Numerics.Vector3(x, y, z);
		}

		internal static Vector3 FromNumerics(Numerics.Vector3 v)
		{
			return new Vector3(v.X, v.Y, v.Z);
		}

		public override string ToString()
		{
			return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public static readonly Quaternion identity = new Quaternion { w = 1 };

		/// <summary>
		/// Rotates z degrees around z, then x around x, then y around y, as Unity does.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return FromNumerics(Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		/// <summary>
		/// The angles that Euler takes, each in [0, 360).
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				Numerics.Matrix4x4 m = Numerics.Matrix4x4.CreateFromQuaternion(ToNumerics());
				// Row-vector matrix: M32 is the column-vector element [1][2], and so on.
				float ax = (float)Math.Asin(Mathf.Clamp(-m.M32, -1, 1));
				float ay = (float)Math.Atan2(m.M31, m.M33);
				float az = (float)Math.Atan2(m.M12, m.M22);
				return new Vector3(Degrees360(ax), Degrees360(ay), Degrees360(az));
			}
		}

		private static float Degrees360(float radians)
		{
			float degrees = radians * Mathf.Rad2Deg % 360;
			return degrees < 0 ? degrees + 360 : degrees;
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return FromNumerics(Numerics.Quaternion.Inverse(q.ToNumerics()));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return FromNumerics(a.ToNumerics() * b.ToNumerics());
		}

		internal Numerics.Quaternion ToNumerics()
		{
			return new Numerics.Quaternion(x, y, z, w);
		}

		private static Quaternion FromNumerics(Numerics.Quaternion q)
		{
			return new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180;
		public const float Rad2Deg = 180 / PI;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// As in Unity, the lower edges are inside and the upper edges outside.
		/// </summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public static readonly Color black = new Color(0, 0, 0);
		public static readonly Color white = new Color(1, 1, 1);
		public static readonly Color blue = new Color(0, 0, 1);

		public Color(float r, float g, float b) : this(r, g, b, 1)
		{
		}

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random();

		/// <summary>
		/// A float between min and max, either end included.
		/// </summary>
		public static float Range(float min, float max)
		{
			// NextDouble stays below 1, so this stub never returns max itself, while Unity's float
			// Range can return either end.
			return min + (float)generator.NextDouble() * (max - min);
		}

		/// <summary>
		/// An int from min up to max, max excluded.
		/// </summary>
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}
	}
}
