// Stand-in for the game engine's player loop and global services (UnityEngine): Engine is the
// host-facing part (Step, Run, Reset), with Time, Screen, Input and PlayerPrefs whose state the
// host sets, Resources that answers registered assets or blank placeholders for art, and Debug.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Pending
        {
            public MonoBehaviour mBehaviour;
            public string mMethod;
            public double mTime;
            public float mRate;
        }

        public const float StepSeconds = 0.02f;
        private static List<GameObject> s_Objects = new List<GameObject>();
        private static List<Pending> s_Invokes = new List<Pending>();
        private static List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        private static HashSet<KeyValuePair<Collider, Collider>> s_Touching = new HashSet<KeyValuePair<Collider, Collider>>();

        /// <summary>
        /// Everything the scripts logged as an error, exceptions in their methods included.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();

        internal static void Register(GameObject _go)
        {
            s_Objects.Add(_go);
        }

        internal static List<GameObject> Objects()
        {
            return s_Objects;
        }

        /// <summary>
        /// Host-facing: empties the scene and sets time, input and the resource registry back.
        /// </summary>
        public static void Reset()
        {
            s_Objects = new List<GameObject>();
            s_Invokes = new List<Pending>();
            s_Destroys.Clear();
            s_Touching.Clear();
            Time.s_Time = 0;
            Time.timeScale = 1;
            Errors.Clear();
            Input.Reset();
            Resources.s_Assets.Clear();
        }

        /// <summary>
        /// Host-facing: makes a built hierarchy an asset (a prefab): it leaves the scene, gets no
        /// life cycle and is not found by GameObject.Find; copies of it are live.
        /// </summary>
        public static void MakeAsset(GameObject _go)
        {
            _go.m_IsAsset = true;
            s_Objects.Remove(_go);
            s_Invokes.RemoveAll(p => p.mBehaviour.gameObject == _go);
            foreach (Transform child in _go.transform.m_Children)
            {
                MakeAsset(child.gameObject);
            }
        }

        /// <summary>
        /// Host-facing: steps the game for the given seconds.
        /// </summary>
        public static void Run(float _seconds)
        {
            for (int i = 0; i < Math.Round(_seconds / StepSeconds); i++)
            {
                Step();
            }
        }

        /// <summary>
        /// Host-facing: one pass of the player loop: Start of new behaviours, FixedUpdate, trigger
        /// overlaps, Update, due Invokes, due Destroys; then the clock moves one step scaled by
        /// Time.timeScale. While it is 0 the clock stands and only Update and Destroys run.
        /// </summary>
        public static void Step()
        {
            while (true)
            {
                List<MonoBehaviour> fresh = Live().FindAll(b => !b.m_Started);
                if (fresh.Count == 0)
                {
                    break;
                }
                foreach (MonoBehaviour b in fresh)
                {
                    if (!b.m_Started && b.isActiveAndEnabled)
                    {
                        b.m_Started = true;
                        b.Call("Start", null);
                    }
                }
            }
            bool running = Time.timeScale > 0;
            if (running)
            {
                // Exactly one FixedUpdate runs per step, one step per Update. Unity instead runs
                // as many fixed steps as the elapsed time calls for, which can be none or several
                // per frame.
                Send(Live(), "FixedUpdate");
                Physics.Triggers(s_Touching);
            }
            Send(Live(), "Update");
            if (running)
            {
                RunInvokes();
            }
            RunDestroys();
            Input.EndStep();
            Time.s_Time += StepSeconds * (double)Time.timeScale;
        }

        private static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (MonoBehaviour b in go.Behaviours<MonoBehaviour>(false))
                    {
                        if (b.enabled && !b.m_Destroyed)
                        {
                            list.Add(b);
                        }
                    }
                }
            }
            return list;
        }

        private static void Send(List<MonoBehaviour> _behaviours, string _method)
        {
            foreach (MonoBehaviour b in _behaviours)
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    b.Call(_method, null);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour _behaviour, string _method, float _time, float _rate)
        {
            s_Invokes.Add(new Pending { mBehaviour = _behaviour, mMethod = _method, mTime = Time.s_Time + _time, mRate = _rate });
        }

        internal static void CancelInvoke(MonoBehaviour _behaviour, string _method)
        {
            s_Invokes.RemoveAll(p => p.mBehaviour == (object)_behaviour && (_method == null || p.mMethod == _method));
        }

        private static void RunInvokes()
        {
            double now = Time.s_Time + 1e-6;
            while (true)
            {
                Pending due = null;
                foreach (Pending p in s_Invokes)
                {
                    if (p.mTime <= now && (due == null || p.mTime < due.mTime))
                    {
                        due = p;
                    }
                }
                if (due == null)
                {
                    return;
                }
                if (due.mRate < 0 || due.mBehaviour.m_Destroyed)
                {
                    s_Invokes.Remove(due);
                }
                else
                {
                    due.mTime += Math.Max(due.mRate, StepSeconds / 2);
                }
                if (!due.mBehaviour.m_Destroyed)
                {
                    due.mBehaviour.Call(due.mMethod, null);
                }
            }
        }

        internal static void DestroyLater(Object _obj, float _delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(_obj, Time.s_Time + _delay));
        }

        private static void RunDestroys()
        {
            double now = Time.s_Time + 1e-6;
            foreach (KeyValuePair<Object, double> d in s_Destroys.ToArray())
            {
                if (d.Value <= now)
                {
                    s_Destroys.Remove(d);
                    if (d.Key is GameObject)
                    {
                        DestroyTree((GameObject)d.Key);
                        ((GameObject)d.Key).transform.parent = null;
                    }
                    else if (d.Key is Component)
                    {
                        ((Component)d.Key).m_Destroyed = true;
                        ((Component)d.Key).gameObject.m_Components.Remove((Component)d.Key);
                    }
                }
            }
        }

        private static void DestroyTree(GameObject _go)
        {
            _go.m_Destroyed = true;
            s_Objects.Remove(_go);
            foreach (Component c in _go.m_Components)
            {
                c.m_Destroyed = true;
            }
            s_Invokes.RemoveAll(p => p.mBehaviour.gameObject == (object)_go);
            foreach (Transform child in _go.transform.m_Children)
            {
                DestroyTree(child.gameObject);
            }
        }

        /// <summary>
        /// Copies a hierarchy: new components get the original's fields, references inside the
        /// copied hierarchy point at the copies, lists and arrays are copied; then the copies wake.
        /// </summary>
        internal static GameObject Clone(GameObject _original, Dictionary<Object, Object> _map)
        {
            GameObject root = CloneTree(_original, null, _map);
            foreach (KeyValuePair<Object, Object> pair in _map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, _map);
                }
            }
            root.m_ActiveSelf = false;
            root.SetActive(_original.m_ActiveSelf);
            return root;
        }

        private static GameObject CloneTree(GameObject _original, Transform _parent, Dictionary<Object, Object> _map)
        {
            GameObject copy = new GameObject(_parent == null ? _original.name + "(Clone)" : _original.name);
            copy.tag = _original.tag;
            copy.layer = _original.layer;
            copy.m_ActiveSelf = _original.m_ActiveSelf;
            _map[_original] = copy;
            _map[_original.transform] = copy.transform;
            copy.transform.m_Parent = _parent;
            if (_parent != null)
            {
                _parent.m_Children.Add(copy.transform);
            }
            copy.transform.localPosition = _original.transform.localPosition;
            copy.transform.localRotation = _original.transform.localRotation;
            copy.transform.localScale = _original.transform.localScale;
            foreach (Component c in _original.m_Components)
            {
                if (!(c is Transform) && !c.m_Destroyed)
                {
                    _map[c] = copy.AddRaw(c.GetType());
                }
            }
            foreach (Transform child in _original.transform.m_Children)
            {
                CloneTree(child.gameObject, copy.transform, _map);
            }
            return copy;
        }

        private static void CopyFields(Object _from, Object _to, Dictionary<Object, Object> _map)
        {
            ((Component)_to).m_Destroyed = false;
            if (_from is Behaviour)
            {
                ((Behaviour)_to).m_Enabled = ((Behaviour)_from).m_Enabled;
            }
            for (Type t = _from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every instance field is copied, private ones included. Unity's Instantiate
                // copies only serialized fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(_to, CopyValue(f.GetValue(_from), _map));
                }
            }
        }

        private static object CopyValue(object _value, Dictionary<Object, Object> _map)
        {
            Object o = _value as Object;
            if (o != null)
            {
                Object mapped;
                return _map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (_value is Array)
            {
                Array a = (Array)((Array)_value).Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(CopyValue(a.GetValue(i), _map), i);
                }
                return a;
            }
            if (_value is System.Collections.IList && _value.GetType().IsGenericType)
            {
                var list = (System.Collections.IList)Activator.CreateInstance(_value.GetType());
                foreach (object item in (System.Collections.IList)_value)
                {
                    list.Add(CopyValue(item, _map));
                }
                return list;
            }
            return _value;
        }
    }

    public static class Time
    {
        internal static double s_Time;
        public static float timeScale = 1;

        public static float time { get { return (float)s_Time; } }
        /// <summary>
        /// deltaTime is always the fixed 0.02 s times timeScale, whereas Unity measures the real
        /// length of each frame.
        /// </summary>
        public static float deltaTime { get { return Engine.StepSeconds * timeScale; } }
        public static float fixedDeltaTime { get { return Engine.StepSeconds; } }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1024 by 768 and writable, whereas in Unity width and height
        /// are read-only and come from the real display.
        /// </summary>
        public static int width = 1024;
        public static int height = 768;
    }

    /// <summary>
    /// Only these three keys exist in this stub, while Unity's KeyCode covers the whole keyboard.
    /// </summary>
    public enum KeyCode
    {
        A,
        B,
        M,
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>
    /// The host sets the device state (Set… calls); the scripts read it as the engine's Input.
    /// </summary>
    public static class Input
    {
        private static readonly List<Touch> s_Touches = new List<Touch>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();

        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int _index) { return s_Touches[_index]; }
        /// <summary>
        /// Button 0 reports as held whenever any touch is set, and every other button always reads
        /// false. Unity reads the real mouse.
        /// </summary>
        public static bool GetMouseButton(int _button) { return _button == 0 && s_Touches.Count > 0; }
        public static bool GetKeyDown(KeyCode _key) { return s_Down.Contains(_key); }
        public static bool GetKeyUp(KeyCode _key) { return s_Up.Contains(_key); }

        /// <summary>
        /// Host-facing: the fingers now on the screen; the first one is also the mouse.
        /// </summary>
        public static void SetTouches(params Vector2[] _positions)
        {
            s_Touches.Clear();
            foreach (Vector2 p in _positions)
            {
                s_Touches.Add(new Touch { position = p });
            }
            if (_positions.Length > 0)
            {
                mousePosition = _positions[0];
            }
        }

        /// <summary>
        /// Host-facing: presses or releases a key; GetKeyDown/GetKeyUp answer for the next step.
        /// </summary>
        public static void SetKey(KeyCode _key, bool _down)
        {
            if (_down && s_Held.Add(_key))
            {
                s_Down.Add(_key);
            }
            else if (!_down && s_Held.Remove(_key))
            {
                s_Up.Add(_key);
            }
        }

        internal static void EndStep()
        {
            s_Down.Clear();
            s_Up.Clear();
        }

        internal static void Reset()
        {
            s_Touches.Clear();
            s_Held.Clear();
            EndStep();
            acceleration = Vector3.zero;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Only integers are kept, and only in memory, so they are lost at exit. Unity saves to disk
    /// and also stores floats and strings.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();

        public static int GetInt(string _key, int _default = 0)
        {
            int v;
            return s_Ints.TryGetValue(_key, out v) ? v : _default;
        }

        public static void SetInt(string _key, int _value) { s_Ints[_key] = _value; }
        public static void DeleteAll() { s_Ints.Clear(); }
    }

    /// <summary>
    /// Answers what the host registered under a path; missing art is a blank placeholder.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>
        /// Host-facing: registers an asset; a GameObject is made an asset (see Engine.MakeAsset).
        /// </summary>
        public static void Register(string _path, Object _asset)
        {
            if (_asset is GameObject)
            {
                Engine.MakeAsset((GameObject)_asset);
            }
            s_Assets[_path] = _asset;
        }

        /// <summary>
        /// Untyped: the registered asset, else a blank Texture (the art the scripts load this way).
        /// </summary>
        public static Object Load(string _path)
        {
            Object asset;
            return s_Assets.TryGetValue(_path, out asset) ? asset : Load(_path, typeof(Texture));
        }

        public static T Load<T>(string _path) where T : Object { return (T)Load(_path, typeof(T)); }

        public static Object Load(string _path, Type _type)
        {
            Object asset;
            if (s_Assets.TryGetValue(_path, out asset) && _type.IsInstanceOfType(asset))
            {
                return asset;
            }
            // A path that was never registered gets a blank placeholder, which is cached and
            // returned. Unity returns null for a missing resource.
            if (_type == typeof(GameObject))
            {
                GameObject blank = new GameObject(_path.Substring(_path.LastIndexOf('/') + 1));
                Engine.MakeAsset(blank);
                asset = blank;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(_type);
                asset.name = _path.Substring(_path.LastIndexOf('/') + 1);
            }
            s_Assets[_path] = asset;
            return asset;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Log discards its message in this stub, unlike Unity, which writes it to the console.
        /// </summary>
        public static void Log(object _message)
        {
        }

        public static void LogError(object _message)
        {
            // Besides printing to the error stream, each error is kept in Engine.Errors.
            Engine.Errors.Add(_message.ToString());
            Console.Error.WriteLine(_message);
        }

        /// <summary>
        /// DrawRay draws nothing here, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 _start, Vector3 _dir, Color _color)
        {
        }
    }
}
