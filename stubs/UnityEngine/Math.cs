// A stand-in for the Unity engine, not the engine: vector, rotation and random math as Unity defines it.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
		public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
		public static Vector2 operator /(Vector2 v, float d) => new Vector2(v.x / d, v.y / d);
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);

		public void Normalize() {
			float m = magnitude;
			this = m > 1e-5f ? this * (1 / m) : zero;
		}

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 gap = target - current;
			float m = gap.magnitude;
			return m <= maxDistanceDelta ? target : current + gap * (maxDistanceDelta / m);
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		static Quaternion AngleAxis(double degrees, float ax, float ay, float az) {
			float s = (float)Math.Sin(degrees * Math.PI / 360);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(degrees * Math.PI / 360));
		}

		/// <summary>Turns z degrees about Z, then x about X, then y about Y.</summary>
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, 0, 1, 0) * AngleAxis(x, 1, 0, 0) * AngleAxis(z, 0, 0, 1);
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		/// <summary>The angles that Euler turns back into this rotation, each in [0, 360).</summary>
		public Vector3 eulerAngles {
			get {
				double sinX = -2.0 * (y * z - w * x);
				double ex = Math.Asin(Math.Clamp(sinX, -1, 1)), ey, ez = 0;
				if (Math.Abs(sinX) < 0.99999) {
					ey = Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y));
					ez = Math.Atan2(2.0 * (x * y + w * z), 1 - 2.0 * (x * x + z * z));
				} else {
					ey = Math.Atan2(-2.0 * (x * z - w * y), 1 - 2.0 * (y * y + z * z));
				}
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(double radians) => (float)(radians * 180 / Math.PI + 360) % 360;

		/// <summary>Spherical interpolation the shorter way, t clamped to [0, 1].</summary>
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Math.Clamp(t, 0, 1);
			double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, s = dot < 0 ? -1 : 1;
			double wa = 1 - t, wb = t * s, angle = Math.Acos(Math.Min(1, dot * s));
			if (angle > 1e-4) {
				wa = Math.Sin((1 - t) * angle) / Math.Sin(angle);
				wb = Math.Sin(t * angle) / Math.Sin(angle) * s;
			}
			return new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
		}
	}

	public static class Random {
		/// <summary>
		/// The source is an unseeded System.Random, so each run draws differently, and unlike
		/// Unity's Random there is no InitState to fix the sequence.
		/// </summary>
		static readonly System.Random source = new System.Random();

		/// <summary>From min up to, but not including, max.</summary>
		public static int Range(int min, int max) => source.Next(min, max);

		/// <summary>From min to max, both included.</summary>
		public static float Range(float min, float max) => min + (max - min) * source.Next(0x1000001) / 0x1000000;
	}
}
