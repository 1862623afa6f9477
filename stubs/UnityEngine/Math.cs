// Stand-in of the Unity engine, not Unity's code: Vector3, Quaternion and Mathf, with the quaternion
// work done by System.Numerics.
using System;
using System.Globalization;
using NQuaternion = System.Numerics.Quaternion;
using NVector3 = System.Numerics.Vector3;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static readonly Vector3 zero    = new Vector3(0, 0, 0);
        public static readonly Vector3 one     = new Vector3(1, 1, 1);
        public static readonly Vector3 up      = new Vector3(0, 1, 0);
        public static readonly Vector3 forward = new Vector3(0, 0, 1);

        /// <summary>
        /// Any index other than 0 or 1 reads z in this stub, whereas Unity's Vector3 indexer throws
        /// for an index outside 0 to 2.
        /// </summary>
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;
        public float magnitude => (float) Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;

        /// <summary>Equal when closer than 1e-5, as the engine compares them.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var distance = Distance(current, target);
            return distance <= maxDistanceDelta || distance == 0f
                ? target
                : current + (target - current) * (maxDistanceDelta / distance);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        internal const double Rad2Deg = 180 / Math.PI;

        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Turns around Z, then X, then Y, as the engine orders Euler angles.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            From(NQuaternion.CreateFromYawPitchRoll((float) (y / Rad2Deg), (float) (x / Rad2Deg), (float) (z / Rad2Deg)));

        public static Quaternion Inverse(Quaternion q) => From(NQuaternion.Inverse(q.ToNumerics()));

        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.ToNumerics() * b.ToNumerics());

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = NVector3.Transform(new NVector3(v.x, v.y, v.z), q.ToNumerics());
            return new Vector3(r.X, r.Y, r.Z);
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            var angle = 2 * Math.Acos(Math.Min(Math.Abs(NQuaternion.Dot(from.ToNumerics(), to.ToNumerics())), 1f)) * Rad2Deg;
            return angle == 0
                ? to
                : From(NQuaternion.Slerp(from.ToNumerics(), to.ToNumerics(), (float) Math.Min(1, maxDegreesDelta / angle)));
        }

        /// <summary>
        /// The Euler angles (Z, X, then Y) in 0..360, worked out in float as the engine does, so
        /// they carry its rounding: a turn to 90 reads back 89.99999.
        /// </summary>
        public Vector3 eulerAngles =>
            new Vector3(Degrees(MathF.Asin(Math.Clamp(2f * (w * x - y * z), -1f, 1f))),
                Degrees(MathF.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y))),
                Degrees(MathF.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z))));

        private static float Degrees(float radians)
        {
            var degrees = radians * (180f / MathF.PI);
            return degrees < 0f ? (degrees + 360f) % 360f : degrees;
        }

        private NQuaternion ToNumerics() => new NQuaternion(x, y, z, w);
        private static Quaternion From(NQuaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);

        /// <summary>True when the two differ by no more than float rounding of their size.</summary>
        public static bool Approximately(float a, float b) =>
            Math.Abs(a - b) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1e-30f);
    }
}
