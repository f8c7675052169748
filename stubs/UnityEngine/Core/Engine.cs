// Stand-in for Unity's player loop (engine not rebuilt): object registry, lifecycle messages, the frame loop on
// simulated time, and UnityEngine.Time.
//
// Host hooks (public):
//   Engine.Reset()                 drops every object, scene, coroutine and the clock (registered scene builders stay), then raises OnReset.
//   Engine.Frame()                 runs one frame of 1/60 s.
//   event Action Engine.OnFrame    raised once a frame after Update and coroutines, before LateUpdate.
//   event Action Engine.OnReset    raised by Reset after clearing, so other parts clear their static state.
//   Engine.BuildAsset(Func<GameObject>)  builds a prefab tree outside any scene (no messages, not found by Find*).
//   Engine.AllObjects              every live GameObject (loaded scenes and DontDestroyOnLoad) in creation order.
//   Engine.IsInFrame               true while Frame() runs.
//   Engine.SetExecutionOrder(Type, int)  the project's Script Execution Order: lower orders get their messages first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal const double FrameDelta = 1.0 / 60.0;
        internal const float FixedDelta = 0.02f;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        private static long s_NextOrder;

        internal static int s_FrameCount;
        internal static double s_Time;
        internal static int s_FixedSteps;
        internal static bool s_InFixed;
        private static bool s_InFrame;

        internal static int s_BuildDepth;      // > 0 while a scene builder runs: Awake/OnEnable wait
        internal static SceneData s_BuildScene;
        internal static int s_AssetDepth;      // > 0 while BuildAsset runs

        public static event Action OnFrame;
        public static event Action OnReset;

        public static bool IsInFrame { get { return s_InFrame; } }

        // ---------------------------------------------------------------- host hooks

        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                // Objects are only marked destroyed, and no OnDisable or OnDestroy is sent, unlike
                // Unity, which sends both when it unloads a scene.
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_Colliders.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            Physics.ResetState();
            s_FrameCount = 0;
            s_Time = 0;
            s_FixedSteps = 0;
            s_InFixed = false;
            s_InFrame = false;
            s_BuildDepth = 0;
            s_BuildScene = null;
            s_AssetDepth = 0;
            SceneManager.ResetState();
            if (OnReset != null) OnReset();
        }

        public static GameObject BuildAsset(Func<GameObject> build)
        {
            s_AssetDepth++;
            try { return build(); }
            finally { s_AssetDepth--; }
        }

        public static GameObject[] AllObjects
        {
            get { return LiveObjects().ToArray(); }
        }

        // ---------------------------------------------------------------- frame loop

        public static void Frame()
        {
            s_InFrame = true;
            try
            {
                s_FrameCount++;
                // The clock is simulated: each frame adds exactly 1/60 s whatever the host's real
                // time. In Unity, frame times vary and Time.timeScale scales them.
                s_Time = s_FrameCount * FrameDelta;
                RunStarts();

                // Fixed steps catch up with the frame clock. Frame 1 (0.0167 s) runs none, and
                // frames 2 to 6 run one each, reaching step 5 at 0.1 s, so FixedUpdate runs five
                // times in every six frames.
                while ((s_FixedSteps + 1) * (double)FixedDelta <= s_Time + 1e-9)
                {
                    s_FixedSteps++;
                    s_InFixed = true;
                    try
                    {
                        foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                            if (CanUpdate(mb)) Send(mb, Info(mb).FixedUpdate);
                        Physics.DetectTriggers();
                    }
                    finally { s_InFixed = false; }
                }

                RunStarts();
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    if (CanUpdate(mb)) Send(mb, Info(mb).Update);

                RunCoroutines();

                if (OnFrame != null)
                {
                    try { OnFrame(); }
                    catch (Exception e) { Debug.LogException(e); }
                }

                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    if (CanUpdate(mb)) Send(mb, Info(mb).LateUpdate);

                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    MethodInfo m = Info(mb).OnPostRender;
                    if (m == null || mb.m_Destroyed || !mb.m_EnabledState) continue;
                    var cam = mb.m_GameObject.GetComponent(typeof(Camera)) as Camera;
                    if (cam != null && cam.enabled) Send(mb, m);
                }

                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    MethodInfo m = Info(mb).OnGUI;
                    // OnGUI is sent once a frame, after OnPostRender, unlike Unity, which calls it
                    // at least twice a frame, for layout and repaint, plus once per input event.
                    if (m != null && !mb.m_Destroyed && mb.m_EnabledState) Send(mb, m);
                }

                RunEndOfFrameCoroutines();
                ProcessDestroys();
                SceneManager.ProcessPendingLoads();
            }
            finally { s_InFrame = false; }
        }

        private static bool CanUpdate(MonoBehaviour mb)
        {
            return mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed;
        }

        private static void RunStarts()
        {
            // Starts that enable more behaviours are run in rounds. After 100 rounds the rest stay
            // queued for the next call. Because CanUpdate needs m_Started, those behaviours get no
            // Update until their Start has run, as in Unity.
            for (int guard = 0; s_StartQueue.Count > 0 && guard < 100; guard++)
            {
                MonoBehaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledState) continue;
                    mb.m_Started = true;
                    var routine = Send(mb, Info(mb).Start) as IEnumerator;
                    if (routine != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                        StartCoroutine(mb, routine);
                }
            }
        }

        // ---------------------------------------------------------------- registry

        internal static void Register(GameObject go)
        {
            go.m_Order = ++s_NextOrder;
            go.m_Scene = s_AssetDepth > 0 ? null : CurrentCreationScene();
            s_Objects.Add(go);
        }

        internal static SceneData CurrentCreationScene()
        {
            return s_BuildScene ?? SceneManager.ActiveSceneData();
        }

        private static readonly Dictionary<Type, int> s_ExecutionOrder = new Dictionary<Type, int>();

        // The project's Script Execution Order settings (kept by Unity outside the scripts): the host sets them.
        public static void SetExecutionOrder(Type type, int order)
        {
            s_ExecutionOrder[type] = order;
        }

        private static int ExecutionOrder(MonoBehaviour mb)
        {
            int order;
            return s_ExecutionOrder.TryGetValue(mb.GetType(), out order) ? order : 0;
        }

        internal static void AttachComponent(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            var t = c as Transform;
            if (t != null) go.m_Transform = t;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                // Unity's Script Execution Order: lower orders update first; equal orders keep creation order.
                int i = s_Behaviours.Count;
                while (i > 0 && ExecutionOrder(s_Behaviours[i - 1]) > ExecutionOrder(mb)) i--;
                // Insertion walks back only past higher orders, so a behaviour's place is fixed
                // when it is attached, and a later SetExecutionOrder does not move behaviours
                // already listed. With orders 0, 0, 10 listed, a new order-0 behaviour goes after
                // both zeros and before the 10, and an order -5 one goes first.
                s_Behaviours.Insert(i, mb);
            }
            var col = c as Collider;
            if (col != null) s_Colliders.Add(col);
        }

        /// <summary>The scene of the object's root; null for an asset.</summary>
        internal static SceneData SceneOf(GameObject go)
        {
            Transform t = go.m_Transform;
            if (t == null) return go.m_Scene;
            return t.root.m_GameObject.m_Scene;
        }

        internal static bool IsLive(GameObject go)
        {
            return !go.m_Destroyed && SceneOf(go) != null;
        }

        internal static List<GameObject> LiveObjects()
        {
            var list = new List<GameObject>(s_Objects.Count);
            foreach (GameObject go in s_Objects)
                if (IsLive(go)) list.Add(go);
            return list;
        }

        internal static void ReplaceTransform(GameObject go, Type rectType)
        {
            Transform old = go.m_Transform;
            var rt = (Transform)Activator.CreateInstance(rectType, true);
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = rt;
            }
            rt.m_Children = old.m_Children;
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            old.m_Children = new List<Transform>();
            old.m_Parent = null;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        // ---------------------------------------------------------------- lifecycle

        /// <summary>Brings the behaviours of the object and its children in line with their activation, unless
        /// a scene is being built (then the whole registry is reconciled once the builder returns).</summary>
        internal static void ReconcileTree(GameObject go)
        {
            if (s_BuildDepth > 0) return;
            ReconcileTreeNow(go);
        }

        private static void ReconcileTreeNow(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null) ReconcileBehaviour(mb, false);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                ReconcileTreeNow(child.m_GameObject);
        }

        internal static void ReconcileAll()
        {
            // Objects are taken in creation order and components in list order, so Awake, OnEnable
            // and the Start queue ignore SetExecutionOrder here. In Unity, Script Execution Order
            // also orders these messages for scripts loaded together.
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null) ReconcileBehaviour(mb, false);
                }
            }
        }

        /// <summary>Awake once the object is first active; OnEnable/OnDisable as it becomes active and enabled or not;
        /// coroutines stop on deactivation.</summary>
        internal static void ReconcileBehaviour(MonoBehaviour mb, bool deferWhileBuilding)
        {
            if (deferWhileBuilding && s_BuildDepth > 0) return;
            if (mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            if (IsLive(go) && go.activeInHierarchy)
            {
                if (!mb.m_Awoken)
                {
                    mb.m_Awoken = true;
                    Send(mb, Info(mb).Awake);
                }
                bool wanted = mb.enabled && !mb.m_Destroyed && go.activeInHierarchy;
                if (wanted && !mb.m_EnabledState)
                {
                    mb.m_EnabledState = true;
                    Send(mb, Info(mb).OnEnable);
                    if (!mb.m_Started && !mb.m_StartQueued && mb.m_EnabledState)
                    {
                        mb.m_StartQueued = true;
                        s_StartQueue.Add(mb);
                    }
                }
                else if (!wanted && mb.m_EnabledState)
                {
                    mb.m_EnabledState = false;
                    Send(mb, Info(mb).OnDisable);
                }
            }
            else
            {
                if (mb.m_EnabledState)
                {
                    mb.m_EnabledState = false;
                    Send(mb, Info(mb).OnDisable);
                }
                StopCoroutines(mb);
            }
        }

        // ---------------------------------------------------------------- messages

        internal sealed class MessageInfo
        {
            public MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnEnable, OnDisable, OnDestroy, OnGUI,
                OnPostRender, OnTriggerEnter, OnTriggerStay, OnTriggerExit;
        }

        private static readonly Dictionary<Type, MessageInfo> s_MessageCache = new Dictionary<Type, MessageInfo>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_NamedCache =
            new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        private const BindingFlags DeclaredInstance =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MessageInfo Info(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            MessageInfo info;
            if (s_MessageCache.TryGetValue(t, out info)) return info;
            info = new MessageInfo
            {
                Awake = FindMessage(t, "Awake", null),
                Start = FindMessage(t, "Start", null),
                Update = FindMessage(t, "Update", null),
                FixedUpdate = FindMessage(t, "FixedUpdate", null),
                LateUpdate = FindMessage(t, "LateUpdate", null),
                OnEnable = FindMessage(t, "OnEnable", null),
                OnDisable = FindMessage(t, "OnDisable", null),
                OnDestroy = FindMessage(t, "OnDestroy", null),
                OnGUI = FindMessage(t, "OnGUI", null),
                OnPostRender = FindMessage(t, "OnPostRender", null),
                OnTriggerEnter = FindMessage(t, "OnTriggerEnter", typeof(Collider)),
                OnTriggerStay = FindMessage(t, "OnTriggerStay", typeof(Collider)),
                OnTriggerExit = FindMessage(t, "OnTriggerExit", typeof(Collider)),
            };
            s_MessageCache[t] = info;
            return info;
        }

        // The most derived method so named, whatever its access, taking no parameter or one of the given type.
        private static MethodInfo FindMessage(Type type, string name, Type argType)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.IsAbstract) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (argType == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
                        return m;
                }
            }
            return null;
        }

        /// <summary>Calls a message method; an exception is logged and the loop goes on.</summary>
        internal static object Send(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        /// <summary>SendMessage: the most derived method so named that takes no parameter or one accepting value.</summary>
        internal static bool SendNamedMessage(MonoBehaviour mb, string name, object value)
        {
            var key = new KeyValuePair<Type, string>(mb.GetType(), name);
            MethodInfo[] candidates;
            if (!s_NamedCache.TryGetValue(key, out candidates))
            {
                var list = new List<MethodInfo>();
                for (Type t = mb.GetType(); t != null && t != typeof(object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
                        if (m.Name == name && !m.IsGenericMethodDefinition && !m.IsAbstract && m.GetParameters().Length <= 1)
                            list.Add(m);
                candidates = list.ToArray();
                s_NamedCache[key] = candidates;
            }
            foreach (MethodInfo m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    bool fits = value == null ? !pt.IsValueType : pt.IsInstanceOfType(value);
                    if (!fits) continue;
                    Send(mb, m, value);
                    return true;
                }
                Send(mb, m);
                return true;
            }
            return false;
        }
    }

    /// <summary>Simulated time: 60 frames a second, fixed steps of 0.02 s.</summary>
    public class Time
    {
        public static float time { get { return Engine.s_InFixed ? Engine.s_FixedSteps * Engine.FixedDelta : (float)Engine.s_Time; } }
        public static float deltaTime { get { return Engine.s_InFixed ? Engine.FixedDelta : (float)Engine.FrameDelta; } }
        public static float fixedDeltaTime { get { return Engine.FixedDelta; } }
        public static float unscaledDeltaTime { get { return (float)Engine.FrameDelta; } }
        /// <summary>
        /// Real time is the simulated clock too, so a frame always counts 1/60 s here, unlike
        /// Unity's wall-clock realtimeSinceStartup.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.s_Time; } }
        public static int frameCount { get { return Engine.s_FrameCount; } }
    }
}
