// Stand-in for the Unity engine (no graphics, no sound): objects, components and the transform hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Object
    {
        internal bool destroyed;
        string _name = string.Empty;
        public virtual string name { get { return _name; } set { _name = value; } }

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject copy = Engine.Clone((GameObject)(Object)original, parent);
            copy.name += "(Clone)";
            if (parent == null) Engine.roots.Add(copy);
            if (Engine.IsLive(copy) && copy.activeInHierarchy) Engine.Activate(copy);
            return (T)(Object)copy;
        }
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null) Engine.pendingDestroy.Add(go);
        }
        public static void DontDestroyOnLoad(Object obj) { ((GameObject)obj).dontDestroy = true; }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.LiveObjects(true))
            {
                T t = go.GetComponent<T>();
                if (t != null) return t;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool dontDestroy;
        public Transform transform;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, bool rectTransform)
        {
            this.name = name;
            AddComponent(rectTransform ? new RectTransform() : new Transform());
        }
        internal GameObject() { }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            if (was) Engine.Deactivate(this);
            active = value;
            if (!was && activeInHierarchy && Engine.IsLive(this)) Engine.Activate(this);
        }
        internal Component AddComponent(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Transform) transform = (Transform)c;
            return c;
        }
        public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(new T()); }
        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T) return (T)(object)c;
            return default(T);
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T t = GetComponent<T>();
            if (t != null) return t;
            foreach (Transform child in transform.children)
            {
                t = child.gameObject.GetComponentInChildren<T>();
                if (t != null) return t;
            }
            return default(T);
        }
        public bool CompareTag(string t) { return tag == t; }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects(true)) if (go.name == name) return go;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects(true)) if (go.tag == tag) return go;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public bool CompareTag(string t) { return gameObject.tag == t; }
        // Copy for Instantiate; components holding their own mutable parts override it.
        internal virtual Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy && Engine.IsLive(gameObject))
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return Engine.StartRoutine(this, routine); }
        public void Invoke(string method, float time) { Engine.invokes.Add(new Engine.Invocation(this, method, Engine.time + time, -1)); }
        public void InvokeRepeating(string method, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation(this, method, Engine.time + time, repeatRate)); }
        public void CancelInvoke(string method) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == method); }
        public static void print(object message) { Debug.Log(message); }

        // Unity copies a script's serialized (public) fields; the rest start from their initializers.
        internal override Component Copy()
        {
            Component copy = (Component)Activator.CreateInstance(GetType());
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.DeclaringType.IsSubclassOf(typeof(MonoBehaviour))) f.SetValue(copy, f.GetValue(this));
            return copy;
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        Vector3 _localPosition, _localEulerAngles, _localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, euler = eulerAngles, scale = lossyScale;
            bool live = Engine.IsLive(gameObject);
            if (_parent != null) _parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this);
            else if (live) Engine.roots.Add(gameObject);
            if (!worldPositionStays) return;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            eulerAngles = euler;
            position = pos;
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        // Positions of children turn about the vertical axis only.
        internal float yaw { get { return (_parent == null ? 0 : _parent.yaw) + _localEulerAngles.y; } }
        internal static Vector3 Yaw(float degrees, Vector3 v)
        {
            double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c + v.z * s), v.y, (float)(-v.x * s + v.z * c));
        }
        public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }
        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + Yaw(_parent.yaw, Vector3.Scale(_parent.lossyScale, _localPosition)); }
            set
            {
                if (_parent == null) { _localPosition = value; return; }
                Vector3 v = Yaw(-_parent.yaw, value - _parent.position), s = _parent.lossyScale;
                _localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }
        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 eulerAngles
        {
            get { return _parent == null ? _localEulerAngles : _parent.eulerAngles + _localEulerAngles; }
            set { _localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }
        public Vector3 localEulerAngles { get { return _localEulerAngles; } set { _localEulerAngles = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 up
        {
            get
            {
                double r = eulerAngles.z * Math.PI / 180;
                return new Vector3((float)-Math.Sin(r), (float)Math.Cos(r), 0);
            }
        }
        public void Translate(Vector3 translation, Space relativeTo) { position += translation; }
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            Vector3 e = _localEulerAngles + euler;
            _localEulerAngles = new Vector3(e.x, ((e.y % 360) + 360) % 360, e.z);
        }
        internal override Component Copy()
        {
            Transform t = (Transform)MemberwiseClone();
            t._parent = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Rect rect = new Rect(100, 100);
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) rect.width = size; else rect.height = size;
        }
    }
}
