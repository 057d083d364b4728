// A stand-in for the game engine: vectors, rotations, time and random numbers.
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

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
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

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator -(Vector3 v) => new Vector3(-v.x, -v.y, -v.z);

        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);

        public static Vector3 operator /(Vector3 v, float d) => new Vector3(v.x / d, v.y / d, v.z / d);

        /// <summary>
        /// Only exact equality counts here; Unity treats vectors as equal when they differ by less
        /// than about 1e-5.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 v && this == v;

        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public static Vector3 Normalize(Vector3 v)
        {
            float length = v.magnitude;
            return length > 1e-5f ? v / length : new Vector3(0, 0, 0);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        internal Numerics.Vector3 ToNumerics() => new Numerics.Vector3(x, y, z);

        internal static Vector3 From(Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Quaternion
    {
        private const float Degrees = (float)(Math.PI / 180);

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

        // Turns z degrees about z, then x about x, then y about y.
        public static Quaternion Euler(float x, float y, float z)
        {
            return From(Numerics.Quaternion.CreateFromYawPitchRoll(y * Degrees, x * Degrees, z * Degrees));
        }

        // Upright: a turn about y, then a tilt about x; a zero vector gives identity.
        public static Quaternion LookRotation(Vector3 forward)
        {
            float length = forward.magnitude;
            if (length < 1e-5f)
            {
                return identity;
            }
            return Euler(-(float)Math.Asin(forward.y / length) / Degrees, (float)Math.Atan2(forward.x, forward.z) / Degrees, 0);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return From(Numerics.Quaternion.Lerp(a.ToNumerics(), b.ToNumerics(), Math.Clamp(t, 0, 1)));
        }

        internal Vector3 Rotate(Vector3 v) => Vector3.From(Numerics.Vector3.Transform(v.ToNumerics(), ToNumerics()));

        private Numerics.Quaternion ToNumerics() => new Numerics.Quaternion(x, y, z, w);

        private static Quaternion From(Numerics.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02 here, so every frame has the same length; in Unity deltaTime is the time the
        /// last frame took.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Random
    {
        /// <summary>
        /// Built on System.Random, so a seed gives a different sequence from the one Unity's
        /// generator gives for the same seed.
        /// </summary>
        private static System.Random generator = new System.Random(0);

        // max excluded
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }
    }
}
