// Stand-in for Unity's engine loop (player loop, message dispatch, scene loading, Instantiate's copying, input feed):
// plain C# replacement for the engine. `UnityEngine.Runtime` is NOT a Unity type: it is the host's handle on the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

#pragma warning disable SYSLIB0050 // [Serializable]/[NonSerialized] are read as Unity's serializer reads them

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine stand-in (not a Unity API).
    /// Start: <c>Runtime.RegisterScene(name, build)</c> for each scene, <c>SceneManager.LoadScene(first)</c>, then call
    /// <c>Runtime.Frame(1f/30)</c> in a loop. A scene builder's objects get Awake/OnEnable only after it returns.
    /// Objects created outside builders, prefabs and Instantiate get Awake/OnEnable at once, as in Unity.
    /// World space of UI: Camera.ScreenToWorldPoint is the identity, so a root canvas placed at (Screen.width/2,
    /// Screen.height/2) with sizeDelta = screen size makes world positions equal screen pixels.
    /// </summary>
    public static class Runtime
    {
        /// <summary>Where stand-ins print their "[name] ..." lines. Default Console.WriteLine.</summary>
        public static Action<string> Log = Console.WriteLine;
        /// <summary>When true, Debug.Log and audio plays are printed too (errors always are).</summary>
        public static bool Verbose;
        /// <summary>Every Debug.LogError/LogException line (also exceptions thrown by messages, coroutines, handlers).</summary>
        public static readonly List<string> Errors = new List<string>();

        static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
        /// <summary>Application.persistentDataPath (PlayerPrefs.json lives there). Setting it makes PlayerPrefs reload from the new folder.</summary>
        public static string PersistentDataPath
        {
            get => _persistentDataPath;
            set { _persistentDataPath = value; PlayerPrefs._data = null; }
        }

        internal static readonly List<Transform> _roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal static readonly List<Object> _toDestroy = new List<Object>();
        internal static readonly List<AsyncOperation> _operations = new List<AsyncOperation>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string _activeScene = "";
        internal static int _deferDepth, _assetDepth;

        /// <summary>Registers the code that builds a scene; SceneManager.LoadScene(Async)(name) runs it.</summary>
        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        /// <summary>
        /// Builds a prefab asset: every GameObject made inside build (build it active, as a Unity prefab) is an asset
        /// that gets no messages, is not in the scene and is not found by Find*. Object.Instantiate(prefab) gives live copies.
        /// </summary>
        public static T Prefab<T>(Func<T> build) where T : Object
        {
            _assetDepth++;
            try { return build(); }
            finally { _assetDepth--; }
        }

        /// <summary>
        /// One frame: time advances by deltaTime; scene loads progress; OnApplicationPause(false) and Start (new
        /// behaviours); Update; coroutines;
        /// DOTween.ManualUpdate; LateUpdate; Destroy()ed objects go; one-frame input is cleared.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (var op in _operations.ToArray()) op.Tick();
            _operations.RemoveAll(o => o.isDone);
            // Unity sends OnApplicationPause(false) to each behaviour as it starts.
            foreach (var b in _behaviours.ToArray())
                if (b._live && !b._started) { b._started = true; Send(b, "OnApplicationPause", false); Send(b, "Start"); }
            foreach (var b in _behaviours.ToArray()) if (b._live && b._started) Send(b, "Update");
            RunCoroutines();
            try { DG.Tweening.DOTween.ManualUpdate(Time.deltaTime); }
            catch (Exception e) { Debug.LogException(e); }
            foreach (var b in _behaviours.ToArray()) if (b._live && b._started) Send(b, "LateUpdate");
            var due = _toDestroy.ToList();
            _toDestroy.Clear();
            foreach (var o in due) DestroyNow(o);
            Input.EndFrame();
        }

        /// <summary>Mouse (and the first touch, as on Android) for the coming frame. Change press state at most once a frame.</summary>
        public static void SetMouse(Vector3 position, bool pressed) => Input.SetMouse(position, pressed);

        /// <summary>A key tap: GetKeyDown (and GetKey) in the coming frame, GetKeyUp in the one after.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        static readonly Dictionary<string, (Type type, Action<object, PointerEventData> call)> _pointerKinds =
            new Dictionary<string, (Type, Action<object, PointerEventData>)>
            {
                ["enter"] = (typeof(IPointerEnterHandler), (h, e) => ((IPointerEnterHandler)h).OnPointerEnter(e)),
                ["exit"] = (typeof(IPointerExitHandler), (h, e) => ((IPointerExitHandler)h).OnPointerExit(e)),
                ["beginDrag"] = (typeof(IBeginDragHandler), (h, e) => ((IBeginDragHandler)h).OnBeginDrag(e)),
                ["drag"] = (typeof(IDragHandler), (h, e) => ((IDragHandler)h).OnDrag(e)),
                ["endDrag"] = (typeof(IEndDragHandler), (h, e) => ((IEndDragHandler)h).OnEndDrag(e)),
            };

        /// <summary>
        /// Delivers a pointer event ("enter", "exit", "beginDrag", "drag", "endDrag") as Unity's
        /// event system does: to the active and enabled handlers on target, or on its nearest ancestor that has one.
        /// </summary>
        public static void Pointer(GameObject target, string kind)
        {
            var (type, call) = _pointerKinds[kind];
            var data = new PointerEventData();
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject._components.Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers)
                    try { call(h, data); }
                    catch (Exception e) { Debug.LogException(e); }
                return;
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every active and enabled behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in _behaviours.ToArray()) if (b._live) Send(b, "OnApplicationPause", paused);
        }

        /// <summary>The live root objects of the active scene, in sibling order.</summary>
        public static List<GameObject> Roots() => _roots.Select(t => t.gameObject).ToList();

        /// <summary>A silent audio clip with a name and a length in seconds.</summary>
        public static AudioClip Clip(string name, float length) => AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);

        /// <summary>
        /// Back to a fresh engine within one process: destroys every object (OnDisable/OnDestroy run), kills all tweens,
        /// forgets registered scenes, coroutines, input and errors, sets the time to 0 and rereads PlayerPrefs from its file.
        /// </summary>
        public static void Reset()
        {
            foreach (var t in _roots.ToArray()) DestroyNow(t.gameObject);
            _roots.Clear(); _behaviours.Clear(); _coroutines.Clear(); _toDestroy.Clear(); _operations.Clear(); _scenes.Clear();
            _activeScene = "";
            _deferDepth = _assetDepth = 0;
            DG.Tweening.DOTween.KillAll();
            Time.Reset();
            Input.Reset();
            PlayerPrefs._data = null;
            Errors.Clear();
        }

        // ---- scenes ----

        internal static AsyncOperation StartLoad(string name, bool now)
        {
            var op = new SceneLoadOperation { _scene = name, _progress = now ? 0.9f : 0f };
            _operations.Add(op);
            return op;
        }

        internal static void Activate(string name)
        {
            if (!_scenes.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var t in _roots.ToArray()) DestroyNow(t.gameObject);
            _activeScene = name;
            _deferDepth++;
            try { build(); }
            finally { _deferDepth--; }
            foreach (var t in _roots.ToArray()) Refresh(t.gameObject);
        }

        // ---- lifecycle ----

        internal static void Refresh(GameObject go)
        {
            if (_deferDepth > 0 || go._asset) return;
            foreach (var c in go._components.ToArray()) if (c is MonoBehaviour b) Sync(b);
            foreach (var t in go.transform._children.ToArray()) Refresh(t.gameObject);
        }

        // Awake once when first active in hierarchy; OnEnable/OnDisable when "active and enabled" changes.
        internal static void Sync(MonoBehaviour b)
        {
            var go = b._go;
            if (_deferDepth > 0 || go._asset || b._destroyed) return;
            if (!b._awoken && go.activeInHierarchy)
            {
                b._awoken = true;
                _behaviours.Add(b);
                Send(b, "Awake");
            }
            if (!go.activeInHierarchy) StopCoroutines(b);
            var live = b._awoken && b.enabled && go.activeInHierarchy && !b._destroyed;
            if (live == b._live) return;
            b._live = live;
            Send(b, live ? "OnEnable" : "OnDisable");
        }

        // Calls a message method (public or not, declared on the type or a base) the way Unity does; exceptions are logged.
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var type = b.GetType();
            if (!_methods.TryGetValue((type, message), out var m))
            {
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                _methods[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                if (m.Invoke(b, args) is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o._destroyed) return;
            switch (o)
            {
                case GameObject go:
                    var siblings = go.transform.Siblings;
                    Kill(go);
                    siblings?.Remove(go.transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    KillComponent(c);
                    c._go._components.Remove(c);
                    break;
                default:
                    o._destroyed = true;
                    break;
            }
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go._components.ToArray()) KillComponent(c);
            foreach (var t in go.transform._children.ToArray()) Kill(t.gameObject);
            go._destroyed = true;
        }

        static void KillComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
                if (b._live) { b._live = false; Send(b, "OnDisable"); }
                if (b._awoken) { Send(b, "OnDestroy"); _behaviours.Remove(b); }
            }
            c._destroyed = true;
        }

        // Scene objects (not prefab assets) of a type: GameObjects or components, depth first from the roots.
        internal static IEnumerable<Object> Find(Type type, bool includeInactive) =>
            _roots.ToArray().SelectMany(t => Walk(t.gameObject, type, includeInactive));

        static IEnumerable<Object> Walk(GameObject go, Type type, bool includeInactive)
        {
            if (go._destroyed || !includeInactive && !go.activeInHierarchy) yield break;
            if (type.IsInstanceOfType(go)) yield return go;
            foreach (var c in go._components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
            foreach (var t in go.transform._children.ToArray())
                foreach (var o in Walk(t.gameObject, type, includeInactive)) yield return o;
        }

        // ---- coroutines ----

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (var co in _coroutines) if (co._owner == (object)b) co._done = true;
        }

        static void RunCoroutines()
        {
            foreach (var co in _coroutines.ToArray())
                if (!co._done && Ready(co)) Step(co);
            _coroutines.RemoveAll(c => c._done);
        }

        static bool Ready(Coroutine co)
        {
            switch (co._wait)
            {
                case WaitForSeconds _: return Time.time >= co._until;
                case AsyncOperation op: return op.isDone;
                default: return co._frame < Time.frameCount;
            }
        }

        // Runs the coroutine up to its next yield; a yielded IEnumerator (also CustomYieldInstruction) runs nested.
        internal static void Step(Coroutine co)
        {
            while (!co._done)
            {
                var e = co._stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co._done = true; return; }
                if (co._done) return;
                if (!more)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) co._done = true;
                    continue;
                }
                if (e.Current is IEnumerator inner) { co._stack.Push(inner); continue; }
                co._wait = e.Current;
                co._frame = Time.frameCount;
                if (co._wait is WaitForSeconds w) co._until = Time.time + w.m_Seconds;
                return;
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            var src = original as GameObject ?? (original as Component)?._go;
            if (src == null)
            {
                var asset = original.ShallowCopy();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy;
            _deferDepth++;
            try
            {
                copy = CopyTree(src, map, pairs);
                foreach (var (a, b) in pairs) CopyFields(a, b, map);
                copy.name = src.name + "(Clone)";
                if (src.transform.parent != null)
                {
                    copy.transform.position = src.transform.position;
                    copy.transform.rotation = src.transform.rotation;
                }
            }
            finally { _deferDepth--; }
            Refresh(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { _active = src._active };
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            map[src] = go;
            foreach (var c in src._components)
            {
                var n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) go.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in src.transform._children)
                CopyTree(child.gameObject, map, pairs).transform.SetParent(go.transform, false);
            return go;
        }

        // Unity's serialization rule for the game's types (public or [SerializeField], not readonly or [NonSerialized]);
        // the stand-ins' own types copy every field that is not [NonSerialized].
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                var stub = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || !stub && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                    if (TryCopy(f.GetValue(src), map, stub, out var v)) f.SetValue(dst, v);
                }
            }
        }

        // References into the copied tree point at the copies; lists, arrays and [Serializable] classes are copied;
        // other references are kept by the stand-ins' types and left out (not serialized) for the game's types.
        static bool TryCopy(object v, Dictionary<object, object> map, bool stub, out object r)
        {
            r = v;
            if (v is null || v is string) return true;
            if (v is Delegate) return stub;
            if (v is Object o) { r = map.TryGetValue(o, out var m) ? m : o; return true; }
            var type = v.GetType();
            if (type.IsValueType) return true;
            if (map.TryGetValue(v, out var done)) { r = done; return true; }
            if (v is Array a && a.Rank == 1)
            {
                var n = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = r = n;
                for (var i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, stub, out var x)) n.SetValue(x, i);
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                map[v] = r = n;
                foreach (var x in (IList)v) n.Add(TryCopy(x, map, stub, out var y) ? y : null);
                return true;
            }
            if ((type.Attributes & TypeAttributes.Serializable) != 0 && !type.Assembly.GetName().Name.StartsWith("System"))
            {
                var n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                map[v] = r = n;
                CopyFields(v, n, map);
                return true;
            }
            return stub;
        }
    }
}
