// Stand-in for the game engine's object model (UnityEngine): objects that read as null once
// destroyed, game objects with components and a transform hierarchy, behaviours whose life cycle
// the host's Engine.Step runs, messages by name, and Instantiate that deep-copies a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub; Unity keeps it in a public header field.
        /// </summary>
        public HeaderAttribute(string _header)
        {
        }
    }

    public class Object
    {
        private string m_Name;
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static implicit operator bool(Object _o)
        {
            return !IsNull(_o);
        }

        private static bool IsNull(Object _o)
        {
            return (object)_o == null || _o.m_Destroyed;
        }

        public static bool operator ==(Object _a, Object _b)
        {
            if (IsNull(_a) || IsNull(_b))
            {
                return IsNull(_a) && IsNull(_b);
            }
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        /// <summary>
        /// Unity's Equals treats a destroyed object as equal to null, as the == operator here does,
        /// but this stub compares references only, so a destroyed object's Equals(null) is false.
        /// </summary>
        public override bool Equals(object _o)
        {
            return ReferenceEquals(this, _o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Destroys a game object with its children, or one component, at the end of the step
        /// (after _delay seconds when given).
        /// </summary>
        public static void Destroy(Object _obj, float _delay = 0)
        {
            if (_obj)
            {
                Engine.DestroyLater(_obj, _delay);
            }
        }

        /// <summary>
        /// The live T components of the active objects in the scene.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.Objects())
            {
                foreach (Component c in go.m_Components)
                {
                    if (go.activeInHierarchy && c is T && !c.m_Destroyed)
                    {
                        list.Add((T)c);
                    }
                }
            }
            return list.ToArray();
        }

        public static Object Instantiate(Object _original)
        {
            GameObject go = _original as GameObject;
            Component component = _original as Component;
            // A null _original falls through to MemberwiseClone and throws NullReferenceException
            // in this stub, whereas Unity throws ArgumentException for a null original.
            if (go == null && component == null)
            {
                Object copy = (Object)_original.MemberwiseClone();
                copy.m_Destroyed = false;
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = Engine.Clone(go ? go : component.gameObject, map);
            return go ? root : map[component];
        }

        public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation)
        {
            Object copy = Instantiate(_original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = _position;
            t.rotation = _rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        /// <summary>
        /// This is a plain field in this stub, so any string is accepted; Unity's tag property
        /// throws when the tag is not defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string _name)
        {
            name = _name;
            m_Components.Add(new Transform { m_GameObject = this });
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        /// <summary>
        /// Runs OnEnable/OnDisable (and a first Awake) on the behaviours whose state this changes.
        /// </summary>
        public void SetActive(bool _value)
        {
            if (_value == m_ActiveSelf)
            {
                return;
            }
            List<Behaviour> behaviours = Behaviours<Behaviour>(true);
            var before = new List<bool>();
            foreach (Behaviour b in behaviours)
            {
                before.Add(b.isActiveAndEnabled);
            }
            m_ActiveSelf = _value;
            for (int i = 0; i < behaviours.Count; i++)
            {
                behaviours[i].Activate(before[i]);
            }
        }

        internal List<T> Behaviours<T>(bool _children) where T : Behaviour
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    list.Add((T)c);
                }
            }
            if (_children)
            {
                foreach (Transform child in transform.m_Children)
                {
                    list.AddRange(child.gameObject.Behaviours<T>(true));
                }
            }
            return list;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type _type)
        {
            Component c = AddRaw(_type);
            if (c is MonoBehaviour)
            {
                ((MonoBehaviour)c).Activate(false);
            }
            return c;
        }

        internal Component AddRaw(Type _type)
        {
            Component c = (Component)Activator.CreateInstance(_type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    return c as T;
                }
            }
            return null;
        }

        public Component GetComponent(string _type)
        {
            foreach (Component c in m_Components)
            {
                if (c.GetType().Name == _type && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// This object first, then its active children depth first.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.m_Children)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Every T of this object and of its active children.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : class
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    list.Add(c as T);
                }
            }
            foreach (Transform child in transform.m_Children)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    list.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// _options is ignored, and the result of Call is discarded, so a message that no behaviour
        /// handles passes without notice here and in BroadcastMessage; Unity logs an error for
        /// RequireReceiver when nothing receives it.
        /// </summary>
        public void SendMessage(string _method, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
        {
            foreach (MonoBehaviour b in Behaviours<MonoBehaviour>(false))
            {
                b.Call(_method, _value);
            }
        }

        /// <summary>
        /// Calls the method on every behaviour of this object and of its active children.
        /// </summary>
        public void BroadcastMessage(string _method, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            SendMessage(_method, _value, _options);
            foreach (Transform child in transform.m_Children.ToArray())
            {
                child.gameObject.BroadcastMessage(_method, _value, _options);
            }
        }

        /// <summary>
        /// "a/b/c" finds the active object c under b under a; a plain name, any active object.
        /// </summary>
        public static GameObject Find(string _path)
        {
            string[] parts = _path.Split('/');
            foreach (GameObject go in Engine.Objects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = parts.Length == 1 ? go.transform : go.transform.FindChild(_path.Substring(parts[0].Length + 1));
                if (t && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public T GetComponent<T>() where T : class { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return m_GameObject.GetComponentInChildren<T>(); }

        public void BroadcastMessage(string _method, SendMessageOptions _options)
        {
            m_GameObject.BroadcastMessage(_method, null, _options);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled)
                {
                    return;
                }
                bool before = isActiveAndEnabled;
                m_Enabled = value;
                Activate(before);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }

        /// <summary>
        /// After a change of isActiveAndEnabled from _before.
        /// </summary>
        internal virtual void Activate(bool _before)
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// After an activity change: Awake on the first activation, then OnEnable or OnDisable.
        /// </summary>
        internal override void Activate(bool _before)
        {
            if (m_GameObject.m_IsAsset)
            {
                return;
            }
            if (!m_Awoken && m_GameObject.activeInHierarchy)
            {
                m_Awoken = true;
                Call("Awake", null);
            }
            bool now = isActiveAndEnabled;
            if (now != _before)
            {
                Call(now ? "OnEnable" : "OnDisable", null);
            }
        }

        /// <summary>
        /// Calls the named method of this behaviour, public or not, with the argument when it
        /// takes one; an exception is logged, as the engine does, and the game goes on.
        /// </summary>
        internal bool Call(string _method, object _arg)
        {
            string key = GetType().FullName + "." + _method;
            MethodInfo m;
            if (!s_Methods.TryGetValue(key, out m))
            {
                for (Type t = GetType(); t != null && m == null; t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == _method && candidate.GetParameters().Length <= 1 && (m == null || candidate.GetParameters().Length == (_arg == null ? 0 : 1)))
                        {
                            m = candidate;
                        }
                    }
                }
                s_Methods[key] = m;
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { _arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(GetType().Name + "." + _method + ": " + e.InnerException);
            }
            return true;
        }

        public void Invoke(string _method, float _time)
        {
            Engine.AddInvoke(this, _method, _time, -1);
        }

        public void InvokeRepeating(string _method, float _time, float _rate)
        {
            Engine.AddInvoke(this, _method, _time, _rate);
        }

        public void CancelInvoke()
        {
            Engine.CancelInvoke(this, null);
        }

        public void CancelInvoke(string _method)
        {
            Engine.CancelInvoke(this, _method);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Vector3 s = lossyScale;
                if (m_Parent != null)
                {
                    m_Parent.m_Children.Remove(this);
                }
                m_Parent = value;
                if (value != null)
                {
                    value.m_Children.Add(this);
                }
                position = p;
                rotation = r;
                localScale = m_Parent == null ? s : Divide(s, m_Parent.lossyScale);
            }
        }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int _index) { return m_Children[_index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformDirection(Vector3 _direction) { return rotation * _direction; }
        public Vector3 TransformPoint(Vector3 _point) { return position + rotation * Vector3.Scale(lossyScale, _point); }

        public Vector3 InverseTransformPoint(Vector3 _point)
        {
            return Divide(Quaternion.Inverse(rotation) * (_point - position), lossyScale);
        }

        private static Vector3 Divide(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_b.x == 0 ? 0 : _a.x / _b.x, _b.y == 0 ? 0 : _a.y / _b.y, _b.z == 0 ? 0 : _a.z / _b.z);
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 _translation) { position += TransformDirection(_translation); }

        public void Rotate(Vector3 _eulers) { localRotation = localRotation * Quaternion.Euler(_eulers); }
        public void Rotate(float _x, float _y, float _z) { Rotate(new Vector3(_x, _y, _z)); }
        public void Rotate(Vector3 _axis, float _angle) { localRotation = localRotation * Quaternion.AngleAxis(_angle, _axis); }

        public void LookAt(Vector3 _worldPosition)
        {
            if ((_worldPosition - position).magnitude > 0)
            {
                rotation = Quaternion.LookRotation(_worldPosition - position);
            }
        }

        /// <summary>
        /// The child at the path "a/b" below this one, active or not.
        /// </summary>
        public Transform FindChild(string _path)
        {
            Transform t = this;
            foreach (string part in _path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_Children)
                {
                    if (child.name == part && !child.m_Destroyed)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }
    }
}
