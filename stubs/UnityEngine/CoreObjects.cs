// Stand-in for Unity's UnityEngine core objects (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// RectTransform): plain C# replacement for the engine, driven by UnityEngine.Runtime (the host's frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] private string _name;

        public virtual string name { get => _name; set => _name = value; }

        static bool Alive(Object o) => !(o is null) && !o._destroyed;
        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && _destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original) => Runtime.Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (!(obj is null)) Runtime._toDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) => Runtime.DestroyNow(obj);

        public static Object FindObjectOfType(Type type, bool includeInactive) => Runtime.Find(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Runtime.Find(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        // The array has the requested element type, so `as Derived[]` works as in Unity.
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var found = Runtime.Find(type, includeInactive).ToList();
            var array = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(array);
            return array;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _active = true, _asset;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _asset = Runtime._assetDepth > 0;
            Attach(new Transform());
            if (!_asset) Runtime._roots.Add(transform);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && !_destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Runtime.Refresh(this);
        }

        internal void Attach(Component c) { c._go = this; _components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return transform as RectTransform ?? SwapToRect();
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b) Runtime.Sync(b);
            return c;
        }

        // A UI object's Transform is replaced by a RectTransform that keeps its place, children and local values.
        RectTransform SwapToRect()
        {
            var old = transform;
            var rt = new RectTransform { _go = this, _parent = old._parent };
            rt._children.AddRange(old._children);
            foreach (var c in rt._children) c._parent = rt;
            var sib = old.Siblings;
            if (sib != null) sib[sib.IndexOf(old)] = rt;
            _components[0] = rt;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.localPosition = old.localPosition;
            old._destroyed = true;
            return rt;
        }

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() { foreach (var c in _components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => InChildren<T>(false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject._components) if (c is T r) return r;
            return default;
        }

        IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in _components.ToArray()) if (c is T t) yield return t;
            foreach (var child in transform._children.ToArray())
                foreach (var t in child.gameObject.InChildren<T>(includeInactive)) yield return t;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _go;

        public GameObject gameObject => _go;
        public Transform transform => _go.transform;
        public override string name { get => _go.name; set => _go.name = value; }

        public Component GetComponent(Type type) => _go.GetComponent(type);
        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour b) Runtime.Sync(b); }
        }
        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state, kept by Runtime: Awake called, Start called, OnEnable called last (rather than OnDisable).
        [NonSerialized] internal bool _awoken, _started, _live;

        /// <summary>Runs the first step at once, then one step per frame (after Update) when its yield is satisfied.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || _destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = this };
            co._stack.Push(routine);
            Runtime._coroutines.Add(co);
            Runtime.Step(co);
            return co;
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal Transform() { }

        public virtual Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        /// <summary>
        /// lossyScale multiplies scales component-wise up the chain and ignores rotations in
        /// between, and TransformPoint and the SetParent rescale are built on it; Unity's
        /// lossyScale comes from the full matrix and is skewed under a scaled parent with a rotated
        /// child, so results differ there and agree only when rotations are absent or scales are
        /// uniform.
        /// </summary>
        public Vector3 lossyScale => _parent is null ? localScale : Mul(_parent.lossyScale, localScale);
        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Mul(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        /// <summary>
        /// Enumerates a snapshot of the children, so reparenting children inside a foreach still
        /// visits each one once; Unity's enumerator reads the children by index as it goes, where
        /// such changes skip entries.
        /// </summary>
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
        public bool IsChildOf(Transform p) => this == p || (_parent != null && _parent.IsChildOf(p));

        /// <summary>Child by name, or by path "a/b", including inactive children.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t._children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p != null && p.IsChildOf(this)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Siblings?.Remove(this);
            _parent = p;
            Siblings?.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            Runtime.Refresh(gameObject);
        }

        internal List<Transform> Siblings => _parent?._children ?? (gameObject._asset || _destroyed ? null : Runtime._roots);
        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? 0;
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            if (s == null) return;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    /// <summary>
    /// UI transform. The stored values are anchoredPosition, sizeDelta, anchors and pivot; localPosition is computed
    /// from them and the parent's rect, as in Unity.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition { get; set; }
        private float _z;

        public override Vector3 localPosition
        {
            get { var a = AnchorReference(); return new Vector3(a.x + anchoredPosition.x, a.y + anchoredPosition.y, _z); }
            set { var a = AnchorReference(); anchoredPosition = new Vector2(value.x - a.x, value.y - a.y); _z = value.z; }
        }

        Vector2 Size()
        {
            var ps = _parent is RectTransform p ? p.Size() : Vector2.zero;
            return new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y);
        }

        // Where anchoredPosition (0,0) lies in the parent's local space.
        Vector2 AnchorReference()
        {
            if (!(_parent is RectTransform p)) return Vector2.zero;
            var r = p.rect;
            return new Vector2(r.x + (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x) * r.width,
                r.y + (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y) * r.height);
        }

        public Rect rect
        {
            get { var s = Size(); return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); }
        }
    }
}
