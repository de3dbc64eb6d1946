// Stand-in for the Unity engine's math types (UnityEngine: Vector2, Vector3, Quaternion, Color,
// Mathf), written from the game scripts' use of them. Euler angles follow Unity's convention:
// roll about z, then pitch about x, then yaw about y, in degrees.
using System;
using System.Globalization;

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
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static float Distance(Vector3 a, Vector3 b)
		{
			var d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
		}

		/// <summary>
		/// Read off the rotation matrix; pitch by atan2, which stays exact near ±90°.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				double m10 = 2.0 * (x * y + w * z), m11 = 1 - 2.0 * (x * x + z * z), cosPitch = Math.Sqrt(m10 * m10 + m11 * m11);
				double pitch = Math.Atan2(2.0 * (w * x - y * z), cosPitch), yaw, roll = 0;
				if (cosPitch > 1e-4)
				{
					yaw = Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y));
					roll = Math.Atan2(m10, m11);
				}
				else
				{
					yaw = Math.Atan2(-2.0 * (x * z - w * y), 1 - 2.0 * (y * y + z * z));
				}
				return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
			}
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			var t = Cross(u, v) * 2;
			return v + t * q.w + Cross(u, t);
		}

		/// <summary>
		/// Interpolates along the shorter way and normalizes; t is clamped to 0..1.
		/// </summary>
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
			var r = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
			float length = (float)Math.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
			return new Quaternion(r.x / length, r.y / length, r.z / length, r.w / length);
		}

		private static Quaternion Axis(float ax, float ay, float az, float degrees)
		{
			float half = degrees * Mathf.Deg2Rad / 2, s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		private static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		private static float Degrees(double radians)
		{
			double degrees = radians * 180 / Math.PI % 360;
			return (float)(degrees < 0 ? degrees + 360 : degrees);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color green => new Color(0, 1, 0);
		public static Color red => new Color(1, 0, 0);
		public static Color white => new Color(1, 1, 1);
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);

		public static float Sin(float f) => (float)Math.Sin(f);

		/// <summary>
		/// Math.Clamp throws an ArgumentException when min is greater than max, unlike Unity's
		/// Mathf.Clamp, which returns a value without throwing.
		/// </summary>
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

		public static float Clamp01(float value) => Clamp(value, 0, 1);

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}
}
