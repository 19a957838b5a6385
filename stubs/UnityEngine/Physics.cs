// Stand-in for the game engine's physics (UnityEngine), plainly: sphere, capsule and box colliders
// in world space, rays against them (nearest hit first, never the collider holding the origin),
// and trigger overlaps reported each step. Rigidbodies move nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 _origin, Vector3 _direction)
        {
            origin = _origin;
            direction = _direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        /// <summary>
        /// The transform of the collider's Rigidbody when it has one, else of the collider.
        /// </summary>
        public Transform transform
        {
            get
            {
                Rigidbody body = collider ? Physics.Body(collider) : null;
                return body ? body.transform : collider ? collider.transform : null;
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// The solid where it stands now: a function giving its point nearest to a point (the point
        /// itself when inside).
        /// </summary>
        internal abstract Func<Vector3, Vector3> Shape();

        internal abstract void Bounds(out Vector3 _center, out float _radius);

        internal bool Contains(Vector3 _p)
        {
            return (Shape()(_p) - _p).magnitude < 1e-4f;
        }

        /// <summary>
        /// The distance along the ray to the surface, or -1. The distance from the ray to a convex
        /// solid only falls then rises, so the entry is found by search.
        /// </summary>
        internal virtual float RayHit(Vector3 _origin, Vector3 _dir, float _max)
        {
            Vector3 c;
            float r;
            Bounds(out c, out r);
            float along = Mathf.Clamp(Vector3.Dot(c - _origin, _dir), 0, _max);
            if ((_origin + _dir * along - c).magnitude > r)
            {
                return -1;
            }
            Func<Vector3, Vector3> closest = Shape();
            Func<float, float> gap = t => (closest(_origin + _dir * t) - (_origin + _dir * t)).magnitude;
            float lo = 0;
            float hi = Math.Min(_max, along + r);
            for (int i = 0; i < 60; i++)
            {
                float m1 = lo + (hi - lo) / 3;
                float m2 = hi - (hi - lo) / 3;
                if (gap(m1) < gap(m2))
                {
                    hi = m2;
                }
                else
                {
                    lo = m1;
                }
            }
            float nearest = (lo + hi) / 2;
            if (gap(nearest) > 1e-3f)
            {
                return -1;
            }
            lo = 0;
            hi = nearest;
            for (int i = 0; i < 40; i++)
            {
                float m = (lo + hi) / 2;
                if (gap(m) > 1e-4f)
                {
                    lo = m;
                }
                else
                {
                    hi = m;
                }
            }
            return hi;
        }

        internal float Scale()
        {
            Vector3 s = transform.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    /// <summary>
    /// Spheres and capsules: every point within a radius of a segment.
    /// </summary>
    public abstract class SegmentCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal abstract void Segment(out Vector3 _a, out Vector3 _b, out float _r);

        internal override Func<Vector3, Vector3> Shape()
        {
            Vector3 a;
            Vector3 b;
            float r;
            Segment(out a, out b, out r);
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            return p =>
            {
                Vector3 q = len2 > 0 ? a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2) : a;
                Vector3 d = p - q;
                return d.magnitude <= r ? p : q + d.normalized * r;
            };
        }

        internal override void Bounds(out Vector3 _center, out float _radius)
        {
            Vector3 a;
            Vector3 b;
            float r;
            Segment(out a, out b, out r);
            _center = (a + b) / 2;
            _radius = (b - a).magnitude / 2 + r;
        }
    }

    public class SphereCollider : SegmentCollider
    {
        internal override void Segment(out Vector3 _a, out Vector3 _b, out float _r)
        {
            _a = _b = transform.TransformPoint(center);
            _r = radius * Scale();
        }
    }

    public class CapsuleCollider : SegmentCollider
    {
        public float height = 2;
        public int direction = 1;

        internal override void Segment(out Vector3 _a, out Vector3 _b, out float _r)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 axis = transform.rotation * (direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward);
            float half = Math.Max(0, height / 2 - radius) * Scale();
            _a = c - axis * half;
            _b = c + axis * half;
            _r = radius * Scale();
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        private Vector3 HalfSize()
        {
            Vector3 s = Vector3.Scale(size / 2, transform.lossyScale);
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }

        internal override Func<Vector3, Vector3> Shape()
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 e = HalfSize();
            Quaternion rot = transform.rotation;
            Quaternion inverse = Quaternion.Inverse(rot);
            return p =>
            {
                Vector3 l = inverse * (p - c);
                return c + rot * new Vector3(Mathf.Clamp(l.x, -e.x, e.x), Mathf.Clamp(l.y, -e.y, e.y), Mathf.Clamp(l.z, -e.z, e.z));
            };
        }

        internal override void Bounds(out Vector3 _center, out float _radius)
        {
            _center = transform.TransformPoint(center);
            _radius = HalfSize().magnitude;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.Objects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.m_Components)
                    {
                        if (c is Collider && ((Collider)c).enabled && !c.m_Destroyed)
                        {
                            list.Add((Collider)c);
                        }
                    }
                }
            }
            return list;
        }

        public static bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance = float.PositiveInfinity, int _layerMask = DefaultRaycastLayers)
        {
            return Raycast(_ray.origin, _ray.direction, out _hit, _maxDistance, _layerMask);
        }

        public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hit, float _maxDistance = float.PositiveInfinity, int _layerMask = DefaultRaycastLayers)
        {
            _hit = new RaycastHit();
            Vector3 dir = _direction.normalized;
            // Distances are capped at a million units here, so a farther surface is never hit,
            // even with the default infinite distance, which Unity does not cap.
            float max = Math.Min(_maxDistance, 1e6f);
            foreach (Collider c in Colliders())
            {
                if ((_layerMask & (1 << c.gameObject.layer)) == 0 || c.Contains(_origin))
                {
                    continue;
                }
                float t = c.RayHit(_origin, dir, max);
                if (t >= 0 && t <= max && (_hit.collider == null || t < _hit.distance))
                {
                    _hit.collider = c;
                    _hit.distance = t;
                    _hit.point = _origin + dir * t;
                }
            }
            return _hit.collider != null;
        }

        internal static Rigidbody Body(Collider _c)
        {
            for (Transform t = _c.transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body)
                {
                    return body;
                }
            }
            return null;
        }

        /// <summary>
        /// Convex solids overlap when alternately taking each one's point nearest the other meets.
        /// </summary>
        private static bool Overlap(Collider _a, Collider _b)
        {
            Vector3 ca;
            Vector3 cb;
            float ra;
            float rb;
            _a.Bounds(out ca, out ra);
            _b.Bounds(out cb, out rb);
            if ((ca - cb).magnitude > ra + rb)
            {
                return false;
            }
            Func<Vector3, Vector3> closestA = _a.Shape();
            Func<Vector3, Vector3> closestB = _b.Shape();
            Vector3 p = ca;
            Vector3 q = closestB(p);
            for (int i = 0; i < 30 && (p - q).magnitude > 1e-3f; i++)
            {
                p = closestA(q);
                q = closestB(p);
            }
            return (p - q).magnitude <= 1e-2f;
        }

        /// <summary>
        /// Each step: OnTriggerEnter on the first step of an overlap, OnTriggerStay on every step,
        /// to the collider's object and to its rigidbody's object.
        /// </summary>
        internal static void Triggers(HashSet<KeyValuePair<Collider, Collider>> _touching)
        {
            List<Collider> all = Colliders();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i];
                    Collider b = all[j];
                    // No Rigidbody is needed here: any trigger overlapping any other enabled
                    // collider counts, whereas Unity sends trigger messages only when one of the
                    // two has a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && (Body(a) == null || Body(a) != Body(b)) && Overlap(a, b))
                    {
                        now.Add(new KeyValuePair<Collider, Collider>(a, b));
                    }
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in now)
            {
                string message = _touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                Deliver(pair.Key, pair.Value, message);
                Deliver(pair.Value, pair.Key, message);
                if (message == "OnTriggerEnter")
                {
                    Deliver(pair.Key, pair.Value, "OnTriggerStay");
                    Deliver(pair.Value, pair.Key, "OnTriggerStay");
                }
            }
            // A pair that stops overlapping is simply dropped from the set, so no OnTriggerExit is
            // ever sent here, unlike Unity, which sends it when the two separate.
            _touching.Clear();
            _touching.UnionWith(now);
        }

        private static void Deliver(Collider _to, Collider _other, string _message)
        {
            if (!_to.gameObject.activeInHierarchy || !_other.gameObject.activeInHierarchy)
            {
                return;
            }
            var receivers = new List<GameObject> { _to.gameObject };
            Rigidbody body = Body(_to);
            if (body && body.gameObject != _to.gameObject)
            {
                receivers.Add(body.gameObject);
            }
            foreach (GameObject go in receivers)
            {
                foreach (MonoBehaviour b in go.Behaviours<MonoBehaviour>(false))
                {
                    // Disabled behaviours receive nothing here, unlike Unity, which also sends
                    // trigger messages to disabled MonoBehaviours.
                    if (b.isActiveAndEnabled)
                    {
                        b.Call(_message, _other);
                    }
                }
            }
        }
    }
}
