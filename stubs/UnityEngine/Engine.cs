// Stand-in for Unity's player loop. Engine is the bookkeeping behind the object model (scenes, life cycle, coroutines,
// destruction, cloning); Host is the frame driver for the program that plays the engine's part. Host is not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // The host's part: what Unity would do between the game's calls. Not Unity API.
    public static class Host
    {
        // raised when a scene becomes active: build that scene's objects here; they wake together afterwards, as a loaded scene's do
        public static event Action<string> SceneLoaded;
        // every scene made active, in order
        public static readonly List<string> Scenes = new List<string>();
        // exceptions that the game's code threw from a message or coroutine: logged and survived, as Unity does
        public static readonly List<Exception> Errors = new List<Exception>();

        public static string ActiveScene { get { return Engine.ActiveSceneName; } }

        // advance one frame of deltaTime seconds (real time; game time follows Time.timeScale)
        public static void Frame(float deltaTime = 1f / 60f) { Engine.Frame(deltaTime); }

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Engine.Frame(deltaTime);
        }

        // frames until the condition holds; false when maxFrames pass first
        public static bool FramesUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Engine.Frame(deltaTime);
            }
            return condition();
        }

        // create objects as a scene holds them: set their fields inside, and they wake (Awake, OnEnable) when it returns
        public static void Build(Action build)
        {
            Engine.s_Building++;
            try { build(); }
            finally { Engine.s_Building--; }
            if (Engine.s_Building == 0) Engine.WakeAll();
        }

        // a prefab that Resources.Load(path) gives; the object leaves the scene and becomes an asset
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            Engine.MakeAsset(prefab);
            Resources.s_Prefabs[path] = prefab;
        }

        // make scene the active one now, as a start does (objects of the current scene are unloaded)
        public static void LoadScene(string scene) { Engine.LoadNow(scene); }

        public static void KeyDown(KeyCode key) { Input.s_Held.Add(key); Input.s_Down.Add(key); }
        public static void KeyUp(KeyCode key) { Input.s_Held.Remove(key); Input.s_Up.Add(key); }
        public static void MouseDown(int button, Vector3 position)
        {
            Input.mousePosition = position;
            Input.s_Mouse[button] = true;
            Input.s_MouseDown[button] = true;
        }
        public static void MouseUp(int button, Vector3 position)
        {
            Input.mousePosition = position;
            Input.s_Mouse[button] = false;
            Input.s_MouseUp[button] = true;
        }
        public static void MouseMove(Vector3 position) { Input.mousePosition = position; }
        public static void Touches(params Touch[] touches) { Input.s_Touches = touches; }

        // forget every object, prefab, scene and input, and set time back to zero
        public static void Reset()
        {
            Engine.Reset();
            Physics2D.Reset();
            Resources.s_Prefabs.Clear();
            Resources.s_Assets.Clear();
            Scenes.Clear();
            Errors.Clear();
            SceneLoaded = null;
            Input.Reset();
            Time.Reset();
            SmartLocalization.LanguageManager.instance = null;
        }

        internal static void RaiseSceneLoaded(string scene)
        {
            Scenes.Add(scene);
            SceneLoaded?.Invoke(scene);
        }
    }

    internal static class Engine
    {
        internal const string KeptScene = "DontDestroyOnLoad";
        internal static string ActiveSceneName = "";
        internal static int s_Building;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_Destroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static string s_PendingScene;
        static AsyncOperation s_PendingOp;
        static bool s_InEndOfFrame;

        internal static void Reset()
        {
            // the objects are gone: references that the game keeps in statics now equal null, as after a scene unload
            foreach (GameObject go in s_Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Destroy.Clear();
            s_PendingScene = null;
            s_PendingOp = null;
            s_Building = 0;
            ActiveSceneName = "";
        }

        // ---- registration and life cycle ----

        internal static void Register(GameObject go)
        {
            go.m_Live = true;
            s_Objects.Add(go);
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
        }

        static void RegisterTree(GameObject go)
        {
            Register(go);
            foreach (Transform child in go.transform.m_Children) RegisterTree(child.gameObject);
        }

        internal static void MakeAsset(GameObject go)
        {
            go.m_Live = false;
            go.m_Scene = null;
            s_Objects.Remove(go);
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour mb) s_Behaviours.Remove(mb);
            foreach (Transform child in go.transform.m_Children) MakeAsset(child.gameObject);
        }

        internal static void Added(Component c)
        {
            if (!c.m_GameObject.m_Live) return;
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Add(mb);
                RefreshBehaviour(mb);
            }
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.m_Transform is RectTransform rt) return rt;
            Transform old = go.m_Transform;
            rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            return rt;
        }

        internal static void Refresh(Behaviour b)
        {
            if (b is MonoBehaviour mb && b.m_GameObject.m_Live) RefreshBehaviour(mb);
        }

        internal static void Refresh(GameObject go)
        {
            if (!go.m_Live) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            foreach (Transform child in go.transform.m_Children.ToArray()) Refresh(child.gameObject);
        }

        static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            if (!go.activeInHierarchy)
            {
                if (mb.m_Live)
                {
                    mb.m_Live = false;
                    Call(mb, "OnDisable");
                }
                StopCoroutines(mb, c => true);
                return;
            }
            if (s_Building > 0) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
                if (mb.m_Destroyed || !go.activeInHierarchy) return;
            }
            bool live = mb.m_Enabled && go.activeInHierarchy;
            if (live && !mb.m_Live)
            {
                mb.m_Live = true;
                Call(mb, "OnEnable");
            }
            else if (!live && mb.m_Live)
            {
                mb.m_Live = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void WakeAll()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.transform.m_Parent == null) Refresh(go);
        }

        // ---- messages ----

        static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            s_Methods[key] = found;
            return found;
        }

        // calls a message the way Unity does: by name, if the script has it; an exception is logged, not thrown
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                Host.Errors.Add(e.InnerException);
                return null;
            }
        }

        internal static IEnumerable<T> LiveComponents<T>()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.m_Live && go.activeInHierarchy)
                    foreach (T c in go.GetComponents<T>()) yield return c;
        }

        // ---- the frame ----

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            ProcessSceneLoad();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
            // Contacts are checked once per frame here, whereas Unity checks them in its
            // fixed-rate physics step, which can run several times in a frame or not at all.
            Physics2D.SendTriggers();
            Tick("Update");
            ResumeCoroutines(false);
            Tick("LateUpdate");
            s_InEndOfFrame = true;
            ResumeCoroutines(true);
            s_InEndOfFrame = false;
            for (int i = 0; i < s_Destroy.Count; i++)
            {
                if (s_Destroy[i].Value <= Time.time)
                {
                    Object o = s_Destroy[i].Key;
                    s_Destroy.RemoveAt(i--);
                    if (o) DestroyNow(o);
                }
            }
            ProcessSceneLoad();
            Input.EndFrame();
            PlayerPrefs.Flush();
        }

        static void Tick(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed) Call(mb, message);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            if (routine == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine on '" + owner.name + "': nothing started, its object is not active");
                c.m_Done = true;
                return c;
            }
            c.m_MethodName = MethodName(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        static string MethodName(IEnumerator routine)
        {
            // compiler-made iterator classes are named "<Method>d__N"
            string n = routine.GetType().Name;
            int close = n.IndexOf('>');
            return n.StartsWith("<") && close > 0 ? n.Substring(1, close - 1) : n;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == owner && which(c)) c.m_Done = true;
        }

        static void Step(Coroutine c)
        {
            c.m_StepFrame = Time.frameCount;
            c.m_SteppedAtEnd = s_InEndOfFrame;
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { c.m_Done = true; break; }
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Host.Errors.Add(e);
                    c.m_Done = true;
                    break;
                }
                if (!more) { c.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = y;
                if (y is WaitForSeconds w) c.m_ResumeAt = Time.timeAsDouble + w.m_Delay;
                break;
            }
            if (c.m_Done) s_Coroutines.Remove(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame && !(c.m_StepFrame == Time.frameCount && c.m_SteppedAtEnd);
            if (endOfFrame || c.m_StepFrame == Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.timeAsDouble >= c.m_ResumeAt - 1e-6;
            if (w is Coroutine other) return other.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) { s_Coroutines.Remove(c); continue; }
                if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy)
                {
                    c.m_Done = true;
                    s_Coroutines.Remove(c);
                    continue;
                }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object o, float t)
        {
            s_Destroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Dispose(mb);
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                go.m_Destroyed = true;
                go.m_Live = false;
                s_Objects.Remove(go);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroy: a Transform goes only with its GameObject");
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) Dispose(mb);
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                o.m_Destroyed = true;
            }
        }

        static void Dispose(MonoBehaviour mb)
        {
            if (mb.m_Live)
            {
                mb.m_Live = false;
                Call(mb, "OnDisable");
            }
            if (mb.m_Awoken) Call(mb, "OnDestroy");
            StopCoroutines(mb, c => true);
            mb.m_Destroyed = true;
            s_Behaviours.Remove(mb);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) SetScene(go.transform.root.gameObject, KeptScene);
        }

        internal static void SetScene(GameObject go, string scene)
        {
            go.m_Scene = scene;
            foreach (Transform child in go.transform.m_Children) SetScene(child.gameObject, scene);
        }

        // ---- finding ----

        internal static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            // With a leading slash, Unity searches only roots, but here the slash is trimmed and a
            // child of that name still matches once no root does.
            foreach (bool rootsOnly in new[] { true, false })
            {
                foreach (GameObject go in s_Objects)
                {
                    if (go.name != first || (rootsOnly && go.transform.m_Parent != null)) continue;
                    Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }

        // ---- scenes ----

        internal static AsyncOperation RequestScene(string scene, bool async)
        {
            s_PendingScene = scene;
            s_PendingOp = async ? new AsyncOperation() : null;
            return s_PendingOp;
        }

        static void ProcessSceneLoad()
        {
            if (s_PendingScene == null) return;
            AsyncOperation op = s_PendingOp;
            if (op != null)
            {
                if (op.m_LastFrame == Time.frameCount) return;
                op.m_LastFrame = Time.frameCount;
                // An async load moves 0.45 per frame here, to 0.45 and then 0.9, so it activates
                // on its second frame, whereas Unity's progress follows the actual loading.
                op.progress = Math.Min(0.9f, op.progress + 0.45f);
                if (op.progress < 0.9f || !op.allowSceneActivation) return;
            }
            string scene = s_PendingScene;
            s_PendingScene = null;
            s_PendingOp = null;
            LoadNow(scene);
            if (op != null)
            {
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static void LoadNow(string scene)
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.m_Live && go.transform.m_Parent == null && go.m_Scene != KeptScene) DestroyNow(go);
            ActiveSceneName = scene;
            s_Building++;
            try { Host.RaiseSceneLoaded(scene); }
            finally { s_Building--; }
            if (s_Building == 0) WakeAll();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("Instantiate: no object to copy");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
            if (parent != null) clone.transform.SetParent(parent, worldSpace);
            SetScene(clone, parent != null ? parent.gameObject.m_Scene : ActiveSceneName);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            RegisterTree(clone);
            Refresh(clone);
            return original is GameObject ? (Object)clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, (string)null);
            dst.tag = src.tag;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            if (src.transform is RectTransform) MakeRect(dst);
            dst.transform.m_LocalPosition = src.transform.m_LocalPosition;
            dst.transform.m_LocalRotation = src.transform.m_LocalRotation;
            dst.transform.m_LocalScale = src.transform.m_LocalScale;
            map[src] = dst;
            map[src.transform] = dst.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, dst.transform));
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = dst;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                dst.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(childCopy.transform);
            }
            return dst;
        }

        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Engine).Assembly;
        }

        // Unity copies serialized fields: public or [SerializeField], not [NonSerialized], of a serializable type
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (IsEngineType(f.DeclaringType)) return true;
            if (f.IsNotSerialized || f.IsInitOnly) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Transform) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsSerializable && !(v is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                for (Type t = type; t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized) f.SetValue(copy, CopyValue(f.GetValue(v), map));
                return copy;
            }
            return v;
        }
    }
}
