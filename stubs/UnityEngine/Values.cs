// Stand-in for the Unity engine: vectors, rotations, math, random numbers and the log.
using System;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            var d = target - current;
            var m = d.magnitude;
            return m <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / m);
        }

        // Turns current toward target by at most maxRadiansDelta, and its length by at most maxMagnitudeDelta.
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta) {
            float cm = current.magnitude, tm = target.magnitude;
            if (cm == 0 || tm == 0) return MoveTowards(current, target, maxMagnitudeDelta);
            var length = cm + Math.Clamp(tm - cm, -maxMagnitudeDelta, maxMagnitudeDelta);
            Vector3 a = current * (1 / cm), b = target * (1 / tm);
            var cos = Math.Clamp(a.x * b.x + a.y * b.y + a.z * b.z, -1f, 1f);
            if (MathF.Acos(cos) <= maxRadiansDelta) return b * length;
            var side = b - a * cos;
            side = side * (1 / side.magnitude);
            return (a * MathF.Cos(maxRadiansDelta) + side * MathF.Sin(maxRadiansDelta)) * length;
        }
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    // Only turns about z occur in a 2D game.
    public struct Quaternion {
        public float x, y, z, w;

        public static Quaternion identity => new Quaternion { w = 1 };

        internal static Quaternion Z(float degrees) {
            var half = degrees / Mathf.Rad2Deg / 2;
            return new Quaternion { z = MathF.Sin(half), w = MathF.Cos(half) };
        }

        internal float angle => 2 * MathF.Atan2(z, w) * Mathf.Rad2Deg;

        public override string ToString() => $"({x:F5}, {y:F5}, {z:F5}, {w:F5})";
    }

    public struct Color {
        public float r, g, b, a;

        public static Color red => new Color { r = 1, a = 1 };
    }

    public struct Bounds {
        public Vector3 min, max;
    }

    public static class Mathf {
        public const float Rad2Deg = 57.29578f;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int RoundToInt(float f) => (int)MathF.Round(f);
    }

    public static class Random {
        /// <summary>
        /// Draws from System.Random, so the numbers differ from run to run and do not follow
        /// Unity's generator.
        /// </summary>
        static readonly System.Random random = new();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    // No renderer: rays are not drawn.
    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
