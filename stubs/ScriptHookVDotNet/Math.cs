// Stand-in for the script host's GTA.Math types: real vector and rotation math, only the members the mods call.
using System;
using System.Globalization;

namespace GTA.Math
{
	/// <summary>
	/// Vector and quaternion arithmetic on floats, used by the stub's entities, cameras and Sim.
	/// </summary>
	public struct Vector3 : IEquatable<Vector3>
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 Zero { get { return new Vector3(); } }
		public static Vector3 WorldUp { get { return new Vector3(0f, 0f, 1f); } }

		public float Length()
		{
			return (float)System.Math.Sqrt(X * X + Y * Y + Z * Z);
		}

		public void Normalize()
		{
			float length = Length();
			if (length == 0f) return;
			X /= length;
			Y /= length;
			Z /= length;
		}

		internal Vector3 Normalized
		{
			get
			{
				Vector3 result = this;
				result.Normalize();
				return result;
			}
		}

		internal float DistanceTo(Vector3 other)
		{
			return (this - other).Length();
		}

		public static Vector3 Cross(Vector3 left, Vector3 right)
		{
			return new Vector3(left.Y * right.Z - left.Z * right.Y, left.Z * right.X - left.X * right.Z, left.X * right.Y - left.Y * right.X);
		}

		internal static float Dot(Vector3 left, Vector3 right)
		{
			return left.X * right.X + left.Y * right.Y + left.Z * right.Z;
		}

		public static Vector3 Lerp(Vector3 start, Vector3 end, float amount)
		{
			return start + (end - start) * amount;
		}

		/// <summary>
		/// A random unit vector in the ground plane.
		/// </summary>
		public static Vector3 RandomXY()
		{
			// Draws from Sim.Random, seeded 1 at each reset, so a run repeats the same directions.
			double angle = Sim.Random.NextDouble() * 2.0 * System.Math.PI;
			return new Vector3((float)System.Math.Cos(angle), (float)System.Math.Sin(angle), 0f);
		}

		public static Vector3 operator +(Vector3 left, Vector3 right) { return new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z); }
		public static Vector3 operator -(Vector3 left, Vector3 right) { return new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z); }
		public static Vector3 operator -(Vector3 value) { return new Vector3(-value.X, -value.Y, -value.Z); }
		public static Vector3 operator *(Vector3 value, float scale) { return new Vector3(value.X * scale, value.Y * scale, value.Z * scale); }
		public static Vector3 operator *(float scale, Vector3 value) { return value * scale; }
		public static Vector3 operator /(Vector3 value, float scale) { return new Vector3(value.X / scale, value.Y / scale, value.Z / scale); }
		public static bool operator ==(Vector3 left, Vector3 right) { return left.Equals(right); }
		public static bool operator !=(Vector3 left, Vector3 right) { return !left.Equals(right); }

		public bool Equals(Vector3 other) { return X == other.X && Y == other.Y && Z == other.Z; }
		public override bool Equals(object obj) { return obj is Vector3 && Equals((Vector3)obj); }
		public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() << 2) ^ (Z.GetHashCode() >> 2); }

		public override string ToString()
		{
			// Differs from the library's "X:… Y:… Z:…" text, and call records built from it are
			// compared in this form.
			return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", X, Y, Z);
		}
	}

	public struct Quaternion
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		internal Quaternion(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}

		/// <summary>
		/// Rotation from angles in degrees about X, Y and Z, applied X first and Z last.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(0f, 0f, 1f, z) * Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x);
		}

		static Quaternion Axis(float x, float y, float z, float degrees)
		{
			double half = degrees * System.Math.PI / 360.0;
			float sin = (float)System.Math.Sin(half);
			return new Quaternion(x * sin, y * sin, z * sin, (float)System.Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
				a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
				a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
				a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Vector3 axis = new Vector3(rotation.X, rotation.Y, rotation.Z);
			Vector3 t = Vector3.Cross(axis, point) * 2f;
			return point + t * rotation.W + Vector3.Cross(axis, t);
		}
	}
}
