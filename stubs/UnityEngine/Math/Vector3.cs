// Stand-in for UnityEngine's Vector3 (engine absent): plain math, computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3 : IEquatable<Vector3>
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

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            this.z = 0f;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 up
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        public static Vector3 down
        {
            get { return new Vector3(0f, -1f, 0f); }
        }

        public static Vector3 left
        {
            get { return new Vector3(-1f, 0f, 0f); }
        }

        public static Vector3 right
        {
            get { return new Vector3(1f, 0f, 0f); }
        }

        public static Vector3 forward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public Vector3 normalized
        {
            get
            {
                Vector3 v = this;
                v.Normalize();
                return v;
            }
        }

        // Like the engine: vectors too short to have a direction become zero.
        private void Normalize()
        {
            float m = magnitude;
            if (m > 1e-5f)
            {
                x /= m;
                y /= m;
                z /= m;
            }
            else
            {
                x = 0f;
                y = 0f;
                z = 0f;
            }
        }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        // Spherical interpolation: the direction turns from a to b at a steady angular rate while the
        // length goes linearly from |a| to |b|. t is clamped to [0, 1].
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            float lenA = a.magnitude;
            float lenB = b.magnitude;
            float len = lenA + (lenB - lenA) * t;
            if (lenA < 1e-6f || lenB < 1e-6f)
            {
                return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            }
            Vector3 da = a / lenA;
            Vector3 db = b / lenB;
            double dot = Math.Max(-1.0, Math.Min(1.0, (double)da.x * db.x + (double)da.y * db.y + (double)da.z * db.z));
            double theta = Math.Acos(dot);
            Vector3 dir;
            if (theta < 1e-5)
            {
                dir = new Vector3(da.x + (db.x - da.x) * t, da.y + (db.y - da.y) * t, da.z + (db.z - da.z) * t).normalized;
            }
            else if (Math.PI - theta < 1e-4)
            {
                // Opposite directions: any axis at right angles to a gives a valid half-turn path.
                Vector3 axis = Cross(da, Math.Abs(da.x) < 0.9f ? new Vector3(1f, 0f, 0f) : new Vector3(0f, 1f, 0f)).normalized;
                double angle = theta * t;
                float c = (float)Math.Cos(angle);
                float s = (float)Math.Sin(angle);
                // Rodrigues' rotation of da about axis (da is at right angles to axis).
                dir = da * c + Cross(axis, da) * s;
            }
            else
            {
                double sinTheta = Math.Sin(theta);
                float wa = (float)(Math.Sin((1.0 - t) * theta) / sinTheta);
                float wb = (float)(Math.Sin(t * theta) / sinTheta);
                dir = da * wa + db * wb;
            }
            return dir * len;
        }

        /// <summary>
        /// Internal here, while Unity's Vector3.Cross is public, so other assemblies cannot call it
        /// against this stub.
        /// </summary>
        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>
        /// Only vector-times-float is defined here; Unity's Vector3 also has float-times-vector,
        /// unary minus and Dot.
        /// </summary>
        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        // Like the engine, == is approximate (within 1e-5); Equals is exact.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return (a - b).sqrMagnitude < 1e-5f * 1e-5f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public bool Equals(Vector3 other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 && Equals((Vector3)other);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }
}
