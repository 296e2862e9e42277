// Stand-in for the Unity engine (UnityEngine): the object model (Object, GameObject, Component,
// Transform, MonoBehaviour), the player loop on a game clock, coroutines and invokes, scenes, the
// pointer input, and a small host API of its own (EngineHost) that the example and the tests drive.
// Nothing is drawn; the game's scripts run as they would in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return (this is Component c && c.gameObject == null ? "" : name) + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return Clone.Make(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Clone.Make(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Clone.Make(original, position, rotation, parent); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Clone.Make(original, null, null, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        /// <summary>
        /// Walks up and keeps the whole root hierarchy, unlike Unity, which only applies this to
        /// root objects and warns when given a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.SetScene(EngineHost.KeptScene);
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.LiveGameObjects())
                if (go.activeInHierarchy) { T c = go.GetComponent(typeof(T)) as T; if (c != null) return c; }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool asset;
        internal string scene;
        bool _active = true;
        Transform _transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            _transform = new Transform();
            _transform.gameObject = this;
            components.Add(_transform);
            asset = EngineHost.buildingPrefab;
            scene = EngineHost.activeScene;
            if (!asset) EngineHost.objects.Add(this);
            foreach (Type t in types) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return !destroyed && _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }

        internal void SetActiveSilently(bool value) { _active = value; }
        internal void SetScene(string s)
        {
            scene = s;
            foreach (Transform c in _transform) c.gameObject.SetScene(s);
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = activeInHierarchy;
            _active = value;
            bool now = activeInHierarchy;
            if (was != now) EngineHost.ActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineHost.Attached(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform t in _transform) { c = t.gameObject.GetComponentInChildren(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform t in _transform) t.gameObject.Collect(list, includeInactive);
        }

        /// <summary>
        /// When no component has a method of that name, nothing happens, unlike Unity, whose
        /// SendMessage by default logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName) { EngineHost.CallMethod(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { EngineHost.CallMethod(this, methodName, value, true); }

        /// <summary>
        /// Compares the whole string with each object's name, so a path with slashes finds nothing,
        /// unlike Unity, which follows such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.LiveGameObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws; any
        /// string is accepted as a tag here, since the tag field takes any value.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.LiveGameObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

        internal virtual void EngineFixedUpdate() { }
        internal virtual void EngineUpdate() { }
        internal virtual void EngineCopyFrom(Component source, Func<Object, Object> remap) { }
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
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy && mb.awoken)
                    EngineHost.Message(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        internal void SetEnabledSilently(bool value) { _enabled = value; }
        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int frame;
        internal float resumeAt;
        internal bool done;
    }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<Invocation> invokes = new List<Invocation>();

        /// <summary>
        /// Starts even when the object is inactive, unlike Unity, which refuses with an error for
        /// an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this };
            c.stack.Push(routine);
            coroutines.Add(c);
            EngineHost.Step(c);
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.stack.Contains(routine)) StopCoroutine(c);
        }

        public void Invoke(string methodName, float time) { invokes.Add(new Invocation { method = methodName, at = Time.time + time, repeat = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new Invocation { method = methodName, at = Time.time + time, repeat = repeatRate }); }
    }

    internal class Invocation { public string method; public float at; public float repeat; }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition = new Vector3(0, 0, 0);
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
        static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null)
            {
                p.children.Add(this);
                if (p.gameObject.asset && !gameObject.asset) EngineHost.MakeAsset(gameObject);
                if (!gameObject.asset) gameObject.SetScene(p.gameObject.scene);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            bool now = gameObject.activeInHierarchy;
            if (was != now) EngineHost.ActivationChanged(gameObject, now);
        }
        internal void SetParentSilently(Transform p) { _parent = p; p.children.Add(this); }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Looks only at direct children by exact name, unlike Unity, which also takes a
        /// slash-separated path to a deeper descendant.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform t in children) if (t.name == n) return t;
            return null;
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * Mul(_parent.lossyScale, localPosition); }
            set { localPosition = _parent == null ? value : Div(Inverse(_parent.rotation) * (value - _parent.position), _parent.lossyScale); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Inverse(_parent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return _parent == null ? localScale : Mul(_parent.lossyScale, localScale); } }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
    }

    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Vector3 pointer;
        internal static Vector3 lastPointer;
        internal static bool pressed, down, up, moved;
        public static Vector3 mousePosition { get { return pointer; } }
        public static bool GetMouseButton(int button) { return button == 0 && pressed && !up; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        /// <summary>
        /// The single pointer also counts as one touch, unlike Unity on desktop, where the mouse
        /// does not produce touches.
        /// </summary>
        public static int touchCount { get { return pressed ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !pressed) throw new ArgumentException("Index out of bounds.");
            return new Touch
            {
                position = pointer,
                deltaPosition = pointer - lastPointer,
                phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary
            };
        }
        /// <summary>
        /// Always false, since no key is read, unlike Unity, which reports a key pressed during
        /// this frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame lasts exactly FrameStep (0.02 s), unlike Unity, where deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return EngineHost.FrameStep; } }
        /// <summary>
        /// An assigned value is ignored and it always reads FrameStep, unlike Unity, where setting
        /// it changes the fixed step; here exactly one FixedUpdate runs per frame.
        /// </summary>
        public static float fixedDeltaTime { get { return EngineHost.FrameStep; } set { } }
        public static int frameCount { get; internal set; }
    }

    // The host's part (not Unity's): scenes registered by name, the frame loop, the pointer.
    public static class EngineHost
    {
        public const float FrameStep = 0.02f;
        public const string KeptScene = "DontDestroyOnLoad";
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static string activeScene = "";
        internal static bool buildingPrefab;
        internal static bool building;
        static string pendingScene;
        static List<MonoBehaviour> pendingLife = new List<MonoBehaviour>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Queue<Action> pointerEvents = new Queue<Action>();
        static List<Coroutine> endOfFrame = new List<Coroutine>();

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        // Runs an answer of an outside service (a dialog, a request) at the start of the next frame.
        public static void NextFrame(Action answer) { answers.Add(answer); }
        static List<Action> answers = new List<Action>();

        // Builds a prefab: objects made inside build are assets, outside every scene and life cycle.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            GameObject go = new GameObject(name);
            try { if (build != null) build(go); } finally { buildingPrefab = was; }
            return go;
        }
        internal static void MakeAsset(GameObject go)
        {
            go.asset = true;
            objects.Remove(go);
            foreach (Transform c in go.transform) MakeAsset(c.gameObject);
        }

        public static IEnumerable<GameObject> LiveGameObjects() { return objects.Where(o => !o.destroyed).ToList(); }
        public static IEnumerable<GameObject> SceneObjects() { return LiveGameObjects().Where(o => o.scene == activeScene); }

        // Clears every object, the clock and the input (tests start from nothing).
        public static void Reset()
        {
            foreach (GameObject go in LiveGameObjects().Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); destroyQueue.Clear(); answers.Clear(); pendingLife.Clear(); pointerEvents.Clear(); endOfFrame.Clear();
            pendingScene = null; activeScene = ""; Time.time = 0; Time.frameCount = 0;
            Random.Restart();
            Input.pressed = Input.down = Input.up = Input.moved = false;
            Input.deviceOrientation = DeviceOrientation.Portrait; Screen.orientation = ScreenOrientation.Portrait;
            SceneManager.sceneLoaded = null;
        }

        public static void LoadFirstScene(string name) { pendingScene = name; LoadPending(); }

        public static void Press(float x, float y) { pointerEvents.Enqueue(() => { Input.pointer = new Vector3(x, y, 0); Input.pressed = true; Input.down = true; }); }
        public static void Move(float x, float y) { pointerEvents.Enqueue(() => { Input.pointer = new Vector3(x, y, 0); Input.moved = true; }); }
        public static void Release(float x, float y) { pointerEvents.Enqueue(() => { Input.pointer = new Vector3(x, y, 0); Input.up = true; }); }

        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / FrameStep - 0.001)); }
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        public static void RunFrame()
        {
            Time.time += FrameStep;
            Time.frameCount++;
            if (Input.up) Input.pressed = false;
            Input.lastPointer = Input.pointer;
            Input.down = Input.up = Input.moved = false;
            if (pointerEvents.Count > 0) pointerEvents.Dequeue()();
            List<Action> due = answers.ToList();
            answers.Clear();
            foreach (Action a in due) Safe(a);

            FlushStarts();
            foreach (MonoBehaviour mb in Behaviours()) Message(mb, "FixedUpdate");
            foreach (Component c in AllComponents()) if (c.gameObject.activeInHierarchy && !c.destroyed) Safe(c.EngineFixedUpdate);
            ResumeCoroutines(w => w is WaitForFixedUpdate);

            FlushStarts();
            foreach (MonoBehaviour mb in Behaviours()) Message(mb, "Update");
            FlushStarts();
            foreach (MonoBehaviour mb in Behaviours(false))
                foreach (Invocation inv in mb.invokes.ToArray())
                {
                    if (inv.at > Time.time + 0.0001f || mb.destroyed || !mb.invokes.Contains(inv)) continue;
                    if (inv.repeat > 0) inv.at += inv.repeat; else mb.invokes.Remove(inv);
                    CallOn(mb, inv.method, null, false);
                }
            ResumeCoroutines(w => w == null || w is WaitForSeconds || w is Coroutine || w is WWW);
            foreach (Component c in AllComponents()) if (c.gameObject.activeInHierarchy && !c.destroyed) Safe(c.EngineUpdate);
            foreach (MonoBehaviour mb in Behaviours()) Message(mb, "LateUpdate");
            List<Coroutine> eof = endOfFrame.ToList();
            endOfFrame.Clear();
            foreach (Coroutine c in eof) Step(c);

            foreach (var d in destroyQueue.ToList())
                if (d.Value <= Time.time + 0.0001f) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            if (pendingScene != null) LoadPending();
        }

        static void LoadPending()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in LiveGameObjects().Where(o => o.transform.parent == null && o.scene != KeptScene).ToList()) DestroyNow(go);
            activeScene = name;
            Action builder;
            if (!scenes.TryGetValue(name, out builder)) throw new ArgumentException("Scene '" + name + "' is not registered");
            building = true;
            try { builder(); } finally { building = false; }
            foreach (GameObject go in LiveGameObjects().ToList())
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) if (!mb.awoken) Wake(mb);
            if (SceneManager.sceneLoaded != null)
                foreach (UnityAction<Scene, LoadSceneMode> handler in SceneManager.sceneLoaded.GetInvocationList())
                    Safe(() => handler(SceneManager.GetActiveScene(), LoadSceneMode.Single));
        }
        internal static void RequestScene(string name) { pendingScene = name; }

        static IEnumerable<Component> AllComponents()
        {
            return objects.Where(o => !o.destroyed).SelectMany(o => o.components).ToList();
        }
        static IEnumerable<MonoBehaviour> Behaviours(bool activeOnly = true)
        {
            return objects.Where(o => !o.destroyed && (!activeOnly || o.activeInHierarchy)).SelectMany(o => o.components)
                .OfType<MonoBehaviour>().Where(m => !activeOnly || (m.enabled && m.started)).ToList();
        }

        static void FlushStarts()
        {
            while (true)
            {
                MonoBehaviour mb = pendingLife.FirstOrDefault(m => m.destroyed || (m.enabled && m.gameObject.activeInHierarchy));
                if (ReferenceEquals(mb, null)) return;
                pendingLife.Remove(mb);
                if (mb.destroyed) continue;
                mb.started = true;
                MethodInfo m = FindMethod(mb.GetType(), "Start", 0);
                if (m == null) continue;
                if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) Safe(() => mb.StartCoroutine((IEnumerator)m.Invoke(mb, null)));
                else Safe(() => m.Invoke(mb, null));
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed) Message(mb, "OnEnable");
            if (!mb.startQueued) { mb.startQueued = true; pendingLife.Add(mb); }
        }

        internal static void Attached(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !building && !c.gameObject.asset && c.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (building || go.asset) return;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (active) Wake(mb);
                else
                {
                    foreach (Coroutine c in mb.coroutines.ToArray()) mb.StopCoroutine(c);
                    if (mb.enabled && mb.awoken) Message(mb, "OnDisable");
                }
            }
            foreach (Transform t in go.transform)
                if (t.gameObject.activeSelf) ActivationChanged(t.gameObject, active);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform t in go.transform) DestroyNow(t.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null) { DestroyComponent(comp, comp.gameObject.activeInHierarchy); comp.gameObject.components.Remove(comp); return; }
            obj.destroyed = true;
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (active && mb.enabled && mb.awoken) Message(mb, "OnDisable");
                if (mb.awoken) Message(mb, "OnDestroy");
                foreach (Coroutine co in mb.coroutines) co.done = true;
                mb.coroutines.Clear();
                mb.invokes.Clear();
            }
            c.destroyed = true;
        }

        // Coroutines
        static void ResumeCoroutines(Func<object, bool> kind)
        {
            foreach (MonoBehaviour mb in Behaviours(false))
                foreach (Coroutine c in mb.coroutines.ToArray())
                {
                    if (c.done || c.owner.destroyed || !kind(c.waitingOn) || endOfFrame.Contains(c)) continue;
                    if (!(c.waitingOn is WaitForFixedUpdate) && c.frame >= Time.frameCount) continue;
                    if (c.waitingOn is WaitForSeconds && c.resumeAt > Time.time + 0.0001f) continue;
                    if (c.waitingOn is Coroutine nested && !nested.done) continue;
                    // a request ends within the frame after it was sent: its answer (or, offline, its failure) follows the game clock
                    if (c.waitingOn is WWW www && !www.isDone && !(WWW.WaitForPending(10000) && www.isDone)) continue;
                    if (c.waitingOn == null || c.waitingOn is WaitForSeconds) FlushStarts();
                    Step(c);
                }
        }

        internal static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; c.stack.Clear(); }
                if (c.done) return;
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; c.owner.coroutines.Remove(c); return; }
                    continue;
                }
                object w = top.Current;
                if (w is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.waitingOn = w;
                c.frame = Time.frameCount;
                if (w is WaitForSeconds s) c.resumeAt = Time.time + s.seconds;
                if (w is WaitForEndOfFrame) endOfFrame.Add(c);
                return;
            }
        }

        // Messages and calls by name
        static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod) { found = m; break; }
            methodCache[key] = found;
            return found;
        }
        internal static void Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m != null) Safe(() => m.Invoke(m.IsStatic ? null : mb, null));
        }
        static bool CallOn(Component c, string name, object arg, bool hasArg)
        {
            MethodInfo m = hasArg ? FindMethod(c.GetType(), name, 1) ?? FindMethod(c.GetType(), name, 0) : FindMethod(c.GetType(), name, 0) ?? FindMethod(c.GetType(), name, 1);
            if (m == null) return false;
            object[] a = m.GetParameters().Length == 0 ? null : new[] { arg };
            if (m.ReturnType == typeof(IEnumerator) && c is MonoBehaviour mb)
                Safe(() => mb.StartCoroutine((IEnumerator)m.Invoke(mb, a)));
            else Safe(() => m.Invoke(m.IsStatic ? null : c, a));
            return true;
        }
        // Calls a method by name on every MonoBehaviour of the object, private ones too (SendMessage).
        public static void CallMethod(GameObject go, string method, object arg, bool hasArg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) if (!mb.destroyed) CallOn(mb, method, arg, hasArg);
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }
        static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }

    // Instantiate: clones a hierarchy with every component and its serialized fields; references
    // inside the cloned hierarchy point at the clones.
    static class Clone
    {
        internal static T Make<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = EngineHost.building;
            EngineHost.building = true;
            try { return Fill(original, srcRoot, map, position, rotation, parent, wasBuilding); }
            finally { EngineHost.building = wasBuilding; }
        }

        static T Fill<T>(T original, GameObject srcRoot, Dictionary<Object, Object> map, Vector3? position, Quaternion? rotation, Transform parent, bool wasBuilding) where T : Object
        {
            GameObject root = Structure(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            Func<Object, Object> remap = o => o != null && map.TryGetValue(o, out Object c) ? c : o;
            foreach (KeyValuePair<Object, Object> p in map.ToList())
                if (p.Key is Component sc && !(sc is Transform))
                {
                    CopyFields(sc, p.Value, sc.GetType(), remap);
                    ((Component)p.Value).EngineCopyFrom(sc, remap);
                }
            Vector3 pos = srcRoot.transform.position;
            Quaternion rot = srcRoot.transform.rotation;
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
                if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
            }
            else
            {
                root.transform.localPosition = position ?? pos;
                root.transform.localRotation = rotation ?? rot;
                root.transform.localScale = srcRoot.transform.localScale;
            }
            EngineHost.building = wasBuilding;
            foreach (GameObject go in map.Keys.OfType<GameObject>().Select(k => (GameObject)map[k]))
                if (go.activeInHierarchy) foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) EngineHost.Attached(mb);
            return (T)map[original];
        }

        static GameObject Structure(GameObject src, Dictionary<Object, Object> map)
        {
            bool was = EngineHost.buildingPrefab;
            EngineHost.buildingPrefab = true;
            GameObject go = new GameObject(src.name);
            EngineHost.buildingPrefab = was;
            go.tag = src.tag;
            go.layer = src.layer;
            go.SetActiveSilently(src.activeSelf);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).SetEnabledSilently(b.enabled);
                map[c] = n;
            }
            foreach (Transform t in src.transform)
            {
                GameObject child = Structure(t.gameObject, map);
                child.transform.SetParentSilently(go.transform);
            }
            go.asset = false;
            go.scene = EngineHost.activeScene;
            EngineHost.objects.Add(go);
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            return t.IsSerializable && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object src, object dst, Type type, Func<Object, Object> remap)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, remap, 0));
        }

        static object CopyValue(object v, Type t, Func<Object, Object> remap, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return remap((Object)v);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return v;
            if (depth > 7) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Type e = t.GetElementType();
                Array n = Array.CreateInstance(e, a == null ? 0 : a.Length);
                for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(a.GetValue(i), e, remap, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                Type e = t.GetGenericArguments()[0];
                if (v != null) foreach (object o in (IList)v) n.Add(CopyValue(o, e, remap, depth + 1));
                return n;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            object r = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            if (v != null) CopyFields(v, r, t, remap);
            return r;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public string name { get; internal set; }
    }
    public static class SceneManager
    {
        public static UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene }; }
        /// <summary>
        /// The scene is built at the end of the host's current frame. A name that was never
        /// registered throws from that frame after the old scene's objects are destroyed, unlike
        /// Unity, which logs an error and keeps the current scene.
        /// </summary>
        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }
    }
}
