// Stand-in for the game engine's math types (UnityEngine): vectors, quaternions in the engine's
// conventions (Euler rotation = Y * X * Z, angles returned in 0..360), colours, rects, Mathf and a
// seedable Random. Real arithmetic, no rendering.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static implicit operator Vector3(Vector2 _v)
        {
            return new Vector3(_v.x, _v.y, 0);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
        public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
        public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
        public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }

        public static float Dot(Vector3 _a, Vector3 _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z; }

        public static Vector3 Cross(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
        }

        public static Vector3 Scale(Vector3 _a, Vector3 _b) { return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z); }

        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t)
        {
            return _a + (_b - _a) * Mathf.Clamp01(_t);
        }

        public static float Distance(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude; }

        /// <summary>
        /// The angle in degrees, 0 to 180, between two directions; 0 when either is zero.
        /// </summary>
        public static float Angle(Vector3 _from, Vector3 _to)
        {
            Vector3 a = _from.normalized;
            Vector3 b = _to.normalized;
            if (a.magnitude == 0 || b.magnitude == 0)
            {
                return 0;
            }
            return (float)(Math.Acos(Mathf.Clamp(Dot(a, b), -1, 1)) * 180.0 / Math.PI);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion AngleAxis(float _angle, Vector3 _axis)
        {
            Vector3 n = _axis.normalized;
            double half = _angle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        /// <summary>
        /// The engine's order: roll about Z first, then pitch about X, then heading about Y.
        /// </summary>
        public static Quaternion Euler(float _x, float _y, float _z)
        {
            return AngleAxis(_y, Vector3.up) * AngleAxis(_x, Vector3.right) * AngleAxis(_z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 _v) { return Euler(_v.x, _v.y, _v.z); }

        public Vector3 eulerAngles
        {
            get
            {
                float r12 = 2 * (y * z - w * x);
                double ex;
                double ey;
                double ez;
                if (Math.Abs(r12) > 0.99999f)
                {
                    ex = -Math.Sign(r12) * Math.PI / 2;
                    ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
                    ez = 0;
                }
                else
                {
                    ex = Math.Asin(-r12);
                    ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                    ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                }
                return new Vector3(To360(ex), To360(ey), To360(ez));
            }
            set
            {
                this = Euler(value);
            }
        }

        private static float To360(double _rad)
        {
            double d = _rad * 180.0 / Math.PI % 360.0;
            if (d < 0)
            {
                d += 360;
            }
            return d >= 359.9999 ? 0 : (float)d;
        }

        public static Quaternion Inverse(Quaternion _q)
        {
            float n = _q.x * _q.x + _q.y * _q.y + _q.z * _q.z + _q.w * _q.w;
            return n > 0 ? new Quaternion(-_q.x / n, -_q.y / n, -_q.z / n, _q.w / n) : _q;
        }

        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(
                _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                _a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
                _a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
                _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            Vector3 u = new Vector3(_q.x, _q.y, _q.z);
            Vector3 t = Vector3.Cross(u, _v) * 2;
            return _v + t * _q.w + Vector3.Cross(u, t);
        }

        /// <summary>
        /// The rotation whose forward is _forward and whose up is as near _up as it can be.
        /// </summary>
        public static Quaternion LookRotation(Vector3 _forward, Vector3 _up)
        {
            // A zero forward gives identity silently in this stub, while Unity also logs a warning
            // that the look rotation viewing vector is zero.
            Vector3 f = _forward.normalized;
            if (f.magnitude == 0)
            {
                return identity;
            }
            Vector3 r = Vector3.Cross(_up, f).normalized;
            if (r.magnitude == 0)
            {
                // Along the up vector: the shortest turn from +Z.
                return AngleAxis(Vector3.Angle(Vector3.forward, f), Vector3.Cross(Vector3.forward, f));
            }
            Vector3 u = Vector3.Cross(f, r);
            float trace = r.x + u.y + f.z;
            Quaternion q;
            if (trace > 0)
            {
                float s = (float)Math.Sqrt(trace + 1) * 2;
                q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            else if (r.x > u.y && r.x > f.z)
            {
                float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
                q = new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            else if (u.y > f.z)
            {
                float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
                q = new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
                q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
            }
            return Normalize(q);
        }

        public static Quaternion LookRotation(Vector3 _forward) { return LookRotation(_forward, Vector3.up); }

        /// <summary>
        /// Blends the components along the shorter way and normalises the result.
        /// </summary>
        public static Quaternion Lerp(Quaternion _a, Quaternion _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            float sign = _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w < 0 ? -1 : 1;
            float k = 1 - _t;
            float s = _t * sign;
            return Normalize(new Quaternion(_a.x * k + _b.x * s, _a.y * k + _b.y * s, _a.z * k + _b.z * s, _a.w * k + _b.w * s));
        }

        private static Quaternion Normalize(Quaternion _q)
        {
            float n = (float)Math.Sqrt(_q.x * _q.x + _q.y * _q.y + _q.z * _q.z + _q.w * _q.w);
            return n > 0 ? new Quaternion(_q.x / n, _q.y / n, _q.z / n, _q.w / n) : identity;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float _r, float _g, float _b, float _a)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public Color(float _r, float _g, float _b) : this(_r, _g, _b, 1)
        {
        }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float _x, float _y, float _width, float _height)
        {
            x = _x;
            y = _y;
            width = _width;
            height = _height;
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float _f) { return Math.Abs(_f); }
        public static float Sqrt(float _f) { return (float)Math.Sqrt(_f); }
        public static float Atan(float _f) { return (float)Math.Atan(_f); }
        public static float Min(float _a, float _b) { return Math.Min(_a, _b); }
        public static float Clamp(float _v, float _min, float _max) { return _v < _min ? _min : _v > _max ? _max : _v; }
        public static float Clamp01(float _v) { return Clamp(_v, 0, 1); }
        public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }
    }

    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        /// <summary>
        /// Host-facing: restarts the generator so that a run can be repeated.
        /// </summary>
        public static int seed
        {
            set { s_Random = new System.Random(value); }
        }

        /// <summary>
        /// The upper bound is excluded, as in the engine.
        /// </summary>
        public static int Range(int _min, int _max)
        {
            return _max <= _min ? _min : s_Random.Next(_min, _max);
        }

        /// <summary>
        /// Unity includes both ends for floats, but NextDouble stays below 1, so this stub never
        /// returns _max: for 2 and 5 the result lies in [2, 5).
        /// </summary>
        public static float Range(float _min, float _max)
        {
            return _min + (_max - _min) * (float)s_Random.NextDouble();
        }
    }
}
