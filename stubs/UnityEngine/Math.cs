// Stand-in for the Unity engine: the members that the AwesomeEngine scripts call, done plainly.
using System;

namespace UnityEngine
{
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

		public float sqrMagnitude
		{
			get
			{
				return x * x + y * y + z * z;
			}
		}

		public float magnitude
		{
			get
			{
				return Mathf.Sqrt(sqrMagnitude);
			}
		}

		/// <summary>
		/// Length one in the same direction; zero for a vector too short to have one.
		/// </summary>
		public Vector3 normalized
		{
			get
			{
				float length = magnitude;
				return (length > 1e-5f) ? this / length : new Vector3();
			}
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator /(Vector3 a, float d)
		{
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}
	}

	public struct Quaternion
	{
		/// <summary>
		/// The fields and the constructor are private in this stub, unlike Unity, where x, y, z and
		/// w are public and a Quaternion can be built from them.
		/// </summary>
		private float x;
		private float y;
		private float z;
		private float w;

		private Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get
			{
				return new Quaternion(0, 0, 0, 1);
			}
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		/// <summary>
		/// Rotates the vector.
		/// </summary>
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2;
			return v + t * q.w + Cross(u, t);
		}

		private static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max)
		{
			return (value < min) ? min : (value > max) ? max : value;
		}

		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}

		/// <summary>
		/// 1 for zero and above, -1 below.
		/// </summary>
		public static float Sign(float f)
		{
			return (f >= 0) ? 1 : -1;
		}
	}

	public static class Random
	{
		private static readonly System.Random generator = new System.Random();

		/// <summary>
		/// NextDouble stays below 1, so this stub never returns max itself, unlike Unity, whose
		/// float Range includes both ends.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)generator.NextDouble() * (max - min);
		}

		/// <summary>
		/// A random direction: a point in the unit ball, pushed out to its surface.
		/// </summary>
		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 point;
				do
				{
					point = new Vector3(Range(-1, 1), Range(-1, 1), Range(-1, 1));
				}
				while (point.sqrMagnitude > 1 || point.sqrMagnitude < 1e-4f);
				return point.normalized;
			}
		}
	}
}
