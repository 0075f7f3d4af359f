// Stand-in for the Unity player loop (engine not available here): the host and tests drive frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Runs frames the way the Unity player does: Start, FixedUpdate, Update, coroutines, invokes,
    /// LateUpdate, end of frame, then the destroys asked for during the frame.</summary>
    public static class Engine
    {
        /// <summary>Unscaled length of one frame in seconds.</summary>
        public static float frameDuration = 1f / 30f;

        internal enum Message { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnGUI, OnApplicationQuit }

        const double kEpsilon = 1e-5;
        static readonly string[] s_MessageNames = Enum.GetNames(typeof(Message));
        static readonly Dictionary<Type, MethodInfo[]> s_MessageCache = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo> s_MethodCache = new Dictionary<(Type, string), MethodInfo>();

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> s_DelayedDestroy = new List<KeyValuePair<Object, double>>();
        static long s_Tick;

        /// <summary>While above zero (a scene being built), Awake/OnEnable wait until the build is done, as a
        /// loaded scene's objects all exist before the first Awake.</summary>
        internal static int s_DeferAwake;

        /// <summary>Work the engine does at the start of the next frame (scene loads asked for asynchronously).</summary>
        internal static readonly List<Action> s_NextFrame = new List<Action>();

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        // ---- Entry points ----

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.s_UnscaledDeltaTime = frameDuration;
            Time.s_UnscaledTime += frameDuration;
            // deltaTime is not capped here. Unity limits it to Time.maximumDeltaTime, which also
            // bounds how much time the FixedUpdate loop below may catch up in one frame.
            Time.s_DeltaTime = frameDuration * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            Action[] work = s_NextFrame.ToArray();
            s_NextFrame.Clear();
            foreach (Action a in work)
                Safe(a);

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Started && mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.IsLive)
                {
                    mb.m_Started = true;
                    CallMessage(mb, Message.Start);
                }

            while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + kEpsilon)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    RunMessage(Message.FixedUpdate);
                    Safe(() => Physics.Step(Time.fixedDeltaTime));
                    ResumeCoroutines(y => y is WaitForFixedUpdate, false);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }

            RunMessage(Message.Update);
            ResumeCoroutines(IsNextFrameWait, true);
            RunInvokes();
            RunMessage(Message.LateUpdate);
            // OnGUI is sent once a frame here. Unity can call it several times a frame, once for
            // each GUI event such as layout and repaint.
            RunMessage(Message.OnGUI);
            ResumeCoroutines(y => y is WaitForEndOfFrame, false);
            // Destroys are carried out after the end-of-frame coroutines, so code resumed from
            // WaitForEndOfFrame still sees objects destroyed earlier in the frame as alive. Unity
            // carries out destroys before rendering, which comes before WaitForEndOfFrame resumes.
            ProcessDestroys();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
                Step();
        }

        /// <summary>Runs as many frames as fit in the given unscaled seconds.</summary>
        public static void RunSeconds(float s)
        {
            RunFrames((int)Math.Round(s / frameDuration));
        }

        /// <summary>Runs frames until done() is true (checked before each frame); false if maxFrames ran out first.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                    return true;
                Step();
            }
            return done();
        }

        /// <summary>Destroys every object, clears coroutines and invokes, resets Time and unloads the scenes;
        /// scene and prefab registrations are kept.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && null == (object)go.transform.m_Parent && !go.m_IsAsset)
                    DestroyNow(go);
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_DelayedDestroy.Clear();
            s_NextFrame.Clear();
            s_DeferAwake = 0;
            Time.Reset();
            SceneManager.Reset();
        }

        // ---- Objects ----

        internal static void RegisterGameObject(GameObject go)
        {
            go.m_Scene = SceneManager.TargetScene;
            s_GameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            for (int i = 0; i < s_GameObjects.Count; i++)
            {
                GameObject go = s_GameObjects[i];
                if (!go.m_Destroyed && !go.IsAsset)
                    yield return go;
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                        yield return c;
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool fill, int depth = 0)
        {
            if (null == type || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a component type that can be added.");
                return null;
            }
            if (type == typeof(Transform))
                return go.transform;
            foreach (object attr in type.GetCustomAttributes(true))
                if (attr.GetType().Name == "RequireComponent")
                    foreach (Type required in RequiredTypes(attr))
                        if (!required.IsAbstract && null == (object)go.GetComponent(required))
                            AddComponent(go, required, fill, depth);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (fill)
                FillBlankFields(c, go, depth, true);
            MonoBehaviour mb = c as MonoBehaviour;
            if (null != (object)mb)
            {
                s_Behaviours.Add(mb);
                if (go.IsLive && s_DeferAwake == 0)
                    AwakeAndEnable(mb);
            }
            return c;
        }

        static IEnumerable<Type> RequiredTypes(object attr)
        {
            foreach (FieldInfo f in attr.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.FieldType == typeof(Type) && null != f.GetValue(attr))
                    yield return (Type)f.GetValue(attr);
        }

        internal static void AddClonedBehaviour(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
        }

        /// <summary>Sends Awake/OnEnable to the scripts of a newly built live hierarchy (a clone or a scene).</summary>
        internal static void ActivateNew(GameObject root)
        {
            if (s_DeferAwake > 0)
                return;
            foreach (GameObject g in Subtree(root))
                if (g.IsLive)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && !mb.m_Awoken)
                            AwakeAndEnable(mb);
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, Message.Awake);
            }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.IsLive)
                CallMessage(mb, Message.OnEnable);
        }

        /// <summary>Runs a change that may make objects of go's hierarchy (in)active, then sends
        /// Awake/OnEnable or OnDisable to the scripts whose state changed.</summary>
        internal static void ChangeActivation(GameObject go, Action change)
        {
            List<GameObject> sub = Subtree(go);
            bool[] before = new bool[sub.Count];
            for (int i = 0; i < sub.Count; i++)
                before[i] = sub[i].IsLive;
            change();
            for (int i = 0; i < sub.Count; i++)
            {
                GameObject g = sub[i];
                if (before[i] == g.IsLive || g.m_Destroyed)
                    continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (null == (object)mb || mb.m_Destroyed)
                        continue;
                    if (!before[i])
                    {
                        if (g.IsLive && (s_DeferAwake == 0 || mb.m_Awoken))
                            AwakeAndEnable(mb);
                    }
                    else
                    {
                        if (mb.m_Enabled && mb.m_Awoken)
                            CallMessage(mb, Message.OnDisable);
                        StopCoroutines(mb, co => true);
                    }
                }
            }
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(go.transform, list);
            return list;
        }

        static void AddSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children)
                AddSubtree(child, list);
        }

        // ---- Destroy ----

        internal static void RequestDestroy(Object obj, float t)
        {
            if (t > 0f)
                s_DelayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
            else if (!s_PendingDestroy.Contains(obj))
                s_PendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            for (int i = 0; i < s_DelayedDestroy.Count; i++)
                if (s_DelayedDestroy[i].Value <= Time.s_Time + kEpsilon)
                {
                    RequestDestroy(s_DelayedDestroy[i].Key, 0f);
                    s_DelayedDestroy.RemoveAt(i--);
                }
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            if (null != (object)go)
            {
                List<GameObject> sub = Subtree(go);
                foreach (GameObject g in sub)
                    if (g.IsLive)
                        foreach (Component c in g.m_Components.ToArray())
                            if (c is MonoBehaviour mb && mb.m_Enabled && mb.m_Awoken && !mb.m_Destroyed)
                                CallMessage(mb, Message.OnDisable);
                foreach (GameObject g in sub)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                            CallMessage(mb, Message.OnDestroy);
                Transform parent = go.transform.m_Parent;
                if (null != (object)parent)
                    parent.m_Children.Remove(go.transform);
                foreach (GameObject g in sub)
                {
                    foreach (Component c in g.m_Components)
                        Forget(c);
                    g.OnDestroyInternal();
                }
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Component comp = obj as Component;
            if (null != (object)comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    if (mb.m_Enabled && mb.m_Awoken && mb.m_GameObject.IsLive)
                        CallMessage(mb, Message.OnDisable);
                    if (mb.m_Awoken)
                        CallMessage(mb, Message.OnDestroy);
                }
                comp.m_GameObject.m_Components.Remove(comp);
                Forget(comp);
                return;
            }
            if (obj is ScriptableObject)
                CallPlainMessage(obj, "OnDestroy");
            obj.OnDestroyInternal();
        }

        static void Forget(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (null != (object)mb)
            {
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
            }
            c.OnDestroyInternal();
        }

        // ---- Messages ----

        internal static void RunMessage(Message message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.IsLive)
                    CallMessage(mb, message);
        }

        internal static void CallMessage(MonoBehaviour mb, Message message)
        {
            MethodInfo[] methods;
            Type type = mb.GetType();
            if (!s_MessageCache.TryGetValue(type, out methods))
            {
                methods = new MethodInfo[s_MessageNames.Length];
                for (int i = 0; i < methods.Length; i++)
                {
                    MethodInfo m = FindMethod(type, s_MessageNames[i]);
                    methods[i] = null != m && m.GetParameters().Length == 0 ? m : null;
                }
                s_MessageCache[type] = methods;
            }
            MethodInfo method = methods[(int)message];
            if (null == method)
                return;
            object result = Call(mb, method, null);
            if (message == Message.Start && result is IEnumerator routine)
                StartCoroutine(mb, routine);
        }

        /// <summary>Calls a parameterless message on any object (ScriptableObject Awake/OnEnable/OnDestroy).</summary>
        internal static void CallPlainMessage(object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (null != m && m.GetParameters().Length == 0)
                Call(target, m, null);
        }

        /// <summary>Finds a method by name with at most one parameter on the type or its bases (private ones too).</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (s_MethodCache.TryGetValue((type, name), out found))
                return found;
            for (Type t = type; null != t && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters && (null == found || m.GetParameters().Length < found.GetParameters().Length))
                        found = m;
                if (null != found)
                    break;
            }
            s_MethodCache[(type, name)] = found;
            return found;
        }

        static object Call(object target, MethodInfo method, object arg)
        {
            if (null == method)
                return null;
            ParameterInfo[] ps = method.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                if (null == arg && ps[0].ParameterType.IsValueType)
                    arg = Activator.CreateInstance(ps[0].ParameterType);
                args = new object[] { arg };
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Calls the named method on the script; logs an error when it has none.</summary>
        internal static object InvokeMethod(MonoBehaviour mb, string name, object arg, bool forCoroutine)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (null == m)
            {
                if (!forCoroutine)
                    Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            return Call(mb, m, arg);
        }

        /// <summary>Delivers a SendMessage to every script on the object; true when one had the method.</summary>
        internal static bool SendTo(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (null == (object)mb || mb.m_Destroyed)
                    continue;
                MethodInfo m = FindMethod(mb.GetType(), name);
                if (null == m)
                    continue;
                received = true;
                Call(mb, m, arg);
            }
            return received;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (null == routine)
            {
                Debug.LogError("StartCoroutine: routine is null.");
                return null;
            }
            if (mb.m_Destroyed || !mb.m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = mb;
            c.m_Routine = routine;
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the routine to its next yield. As in Unity, whatever it yields, it goes on no sooner than the next
        /// frame, save after WaitForEndOfFrame or WaitForFixedUpdate (at that point) and when a child it waits on ends.</summary>
        static void Advance(Coroutine c)
        {
            if (c.m_Done)
                return;
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.m_Done)
                return;
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.m_Routine.Current;
            c.m_Wait = y;
            c.m_YieldFrame = Time.frameCount;
            c.m_YieldTick = s_Tick;
            if (y is WaitForSeconds w)
                c.m_ResumeTime = Time.s_Time + w.m_Seconds;
            else if (y is CustomYieldInstruction custom)
            {
                // Asked at once, as Unity runs it as a nested routine: a wait counts from the yield; one
                // already over is done, and the coroutine goes on next frame.
                if (!KeepWaiting(custom))
                    c.m_Wait = null;
            }
            else if (y is IEnumerator nested)
            {
                Coroutine inner = new Coroutine();
                inner.m_Owner = c.m_Owner;
                inner.m_Routine = nested;
                s_Coroutines.Add(inner);
                Advance(inner);
                c.m_Wait = inner;
            }
        }

        static bool KeepWaiting(CustomYieldInstruction custom)
        {
            try
            {
                return custom.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            foreach (Coroutine waiting in s_Coroutines.ToArray())
                if (!waiting.m_Done && waiting.m_Wait == c)
                    Advance(waiting);
        }

        static bool IsNextFrameWait(object y)
        {
            return !(y is WaitForEndOfFrame || y is WaitForFixedUpdate);
        }

        static void ResumeCoroutines(Func<object, bool> kind, bool nextFrame)
        {
            long tick = ++s_Tick;
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || !kind(c.m_Wait))
                    continue;
                if (nextFrame ? c.m_YieldFrame >= Time.frameCount : c.m_YieldTick >= tick)
                    continue;
                object y = c.m_Wait;
                if (y is WaitForSeconds && c.m_ResumeTime > Time.s_Time + kEpsilon)
                    continue;
                if (y is CustomYieldInstruction custom && KeepWaiting(custom))
                    continue;
                if (y is AsyncOperation op && !op.isDone)
                    continue;
                if (y is Coroutine child && !child.m_Done)
                    continue;
                Advance(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == (object)mb && !c.m_Done && match(c))
                    c.m_Done = true;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { target = mb, method = method, due = Time.s_Time + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.target == (object)mb && (null == method || e.method == method))
                    e.cancelled = true;
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                while (!e.cancelled && !e.target.m_Destroyed && e.due <= Time.s_Time + kEpsilon)
                {
                    if (e.repeat > 0f)
                        e.due += e.repeat;
                    else
                        e.cancelled = true;
                    InvokeMethod(e.target, e.method, null, false);
                }
                if (e.target.m_Destroyed)
                    e.cancelled = true;
            }
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        // ---- Blank scene content ----

        const int kMaxFillDepth = 3;

        /// <summary>Gives null serialized fields what scene content would: blank engine objects, empty arrays
        /// and lists, new [Serializable] instances.</summary>
        internal static void FillBlankFields(object target, GameObject owner, int depth, bool objects)
        {
            if (depth > kMaxFillDepth)
                return;
            for (Type t = target.GetType(); null != t && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Engine).Assembly && (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(ScriptableObject)))
                    break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerialized(f) || f.FieldType.IsValueType || null != f.GetValue(target))
                        continue;
                    object value = BlankValue(f.FieldType, f.Name, owner, depth, objects);
                    if (null != value)
                        f.SetValue(target, value);
                }
            }
        }

        static object BlankValue(Type type, string name, GameObject owner, int depth, bool objects)
        {
            if (type == typeof(string))
                return null;
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (!objects || null == (object)owner || type.IsAbstract || type == typeof(Object) || !IsStandInAssembly(type.Assembly))
                    return null;
                if (type == typeof(GameObject))
                    return BlankChild(owner, name).gameObject;
                if (type == typeof(Transform))
                    return BlankChild(owner, name);
                if (typeof(Component).IsAssignableFrom(type))
                    return depth < kMaxFillDepth ? AddComponent(BlankChild(owner, name).gameObject, type, true, depth + 1) : null;
                if (typeof(ScriptableObject).IsAssignableFrom(type) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    return null;
                Object art = (Object)Activator.CreateInstance(type, true);
                art.name = name;
                return art;
            }
            if (Cloner.IsSerializableClass(type) || type.FullName.StartsWith("UnityEngine.Events.UnityEvent", StringComparison.Ordinal))
            {
                if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    return null;
                object value = Activator.CreateInstance(type, true);
                FillBlankFields(value, owner, depth + 1, objects);
                return value;
            }
            return null;
        }

        static Transform BlankChild(GameObject owner, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child.transform;
        }

        internal static bool IsStandInAssembly(Assembly a)
        {
            string n = a.GetName().Name;
            return n == "UnityEngine" || n == "Plugins";
        }
    }
}
