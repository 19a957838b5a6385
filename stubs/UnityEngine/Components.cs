// Stand-in for the game engine's built-in components and assets (UnityEngine): a camera with a
// real perspective projection, and renderers, materials, textures, sounds, trails, particles and
// GUI elements as plain state. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// The enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && c != null && c.isActiveAndEnabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>
        /// x and y from 0 to 1 across the view, z the depth along the camera's forward (negative
        /// behind it).
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 _position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (_position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float aspect = (float)pixelWidth / pixelHeight;
            return new Vector3(l.x / (l.z * tan * aspect) / 2 + 0.5f, l.y / (l.z * tan) / 2 + 0.5f, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 _position)
        {
            Vector3 v = WorldToViewportPoint(_position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 _position)
        {
            return new Vector3(_position.x / pixelWidth, _position.y / pixelHeight, _position.z);
        }
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material m_Material;

        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        /// <summary>
        /// Plays its clip when its object becomes active (the engine's playOnAwake, on by default),
        /// and stops when it is hidden.
        /// </summary>
        internal override void Activate(bool _before)
        {
            if (!_before && isActiveAndEnabled && clip != null)
            {
                Play();
            }
            else if (!isActiveAndEnabled)
            {
                Stop();
            }
        }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
    }

    public class GUIText : Behaviour
    {
        public string text;
        public Vector2 pixelOffset;
    }

    public class ParticleSystem : Component
    {
        public struct CollisionEvent
        {
            public Vector3 intersection;
            public Component colliderComponent;
        }

        /// <summary>
        /// Host-facing: the particle collisions to report.
        /// </summary>
        public List<CollisionEvent> collisions = new List<CollisionEvent>();

        public int safeCollisionEventSize { get { return collisions.Count; } }

        /// <summary>
        /// The collisions with _other not yet reported, each reported once.
        /// </summary>
        public int GetCollisionEvents(GameObject _other, CollisionEvent[] _events)
        {
            int n = 0;
            foreach (CollisionEvent e in collisions.ToArray())
            {
                if (n < _events.Length && e.colliderComponent.gameObject == _other)
                {
                    _events[n++] = e;
                    collisions.Remove(e);
                }
            }
            return n;
        }
    }
}
