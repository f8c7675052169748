// Stand-in for Unity's UnityEngine.SceneManagement (engine not rebuilt): scenes are made by builders the host
// registers; loads happen at the end of the frame (or at once when asked outside a frame).
//
// Host hooks (public):
//   SceneManager.RegisterScene(string name, Action build)  the builder creates the scene's objects; Awake/OnEnable
//                                                          run after it returns, in creation order.
//   SceneManager.GetAllLoadedSceneNames()                  the loaded scenes, in load order.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded;
        internal SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public string name { get { return m_Data == null ? null : m_Data.name; } }

        public bool isLoaded { get { return m_Data != null && m_Data.loaded; } }

        /// <summary>
        /// Returns an empty array for a scene with no data and still lists the roots of a scene
        /// that is no longer loaded; Unity throws an ArgumentException for a scene that is invalid
        /// or not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            if (m_Data == null) return roots.ToArray();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.m_Transform.m_Parent == null && ReferenceEquals(go.m_Scene, m_Data)) roots.Add(go);
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return ReferenceEquals(a.m_Data, b.m_Data); }
        public static bool operator !=(Scene a, Scene b) { return !ReferenceEquals(a.m_Data, b.m_Data); }
        public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
        public override int GetHashCode() { return m_Data == null ? 0 : m_Data.GetHashCode(); }
    }

    public static class SceneManager
    {
        private struct PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        private static SceneData s_Active;
        private static SceneData s_DontDestroy;
        private static int s_Performing; // > 0 while a load runs: loads asked meanwhile wait for the end of a frame

        public static void RegisterScene(string name, Action build)
        {
            s_Builders[name] = build;
        }

        public static string[] GetAllLoadedSceneNames()
        {
            var names = new List<string>();
            foreach (SceneData sd in s_Loaded) names.Add(sd.name);
            return names.ToArray();
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        /// <summary>Queues the load for the end of the frame (done at once when asked outside a frame and outside another load). Single unloads every
        /// other scene except DontDestroyOnLoad objects; the new scene becomes the active one.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneName == null || !s_Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation { m_IsDone = false, m_Progress = 0f };
            var load = new PendingLoad { name = sceneName, mode = mode, op = op };
            if (Engine.IsInFrame || s_Performing > 0) s_Pending.Add(load);
            else Perform(load);
            return op;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData sd in s_Loaded)
                if (sd.name == name) return new Scene(sd);
            return new Scene(null);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveSceneData());
        }

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (s_DontDestroy == null) s_DontDestroy = new SceneData("DontDestroyOnLoad") { loaded = true };
                return s_DontDestroy;
            }
        }

        // The scene new objects go to; an "Untitled" one is made when none is loaded yet.
        internal static SceneData ActiveSceneData()
        {
            if (s_Active == null)
            {
                s_Active = new SceneData("Untitled") { loaded = true };
                s_Loaded.Add(s_Active);
            }
            return s_Active;
        }

        internal static void ProcessPendingLoads()
        {
            if (s_Pending.Count == 0) return;
            PendingLoad[] loads = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (PendingLoad load in loads) Perform(load);
        }

        private static void Perform(PendingLoad load)
        {
            s_Performing++;
            try { PerformNow(load); }
            finally { s_Performing--; }
        }

        private static void PerformNow(PendingLoad load)
        {
            if (load.mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray())
                {
                    foreach (GameObject go in Engine.s_Objects.ToArray())
                        if (!go.m_Destroyed && go.m_Transform.m_Parent == null && ReferenceEquals(go.m_Scene, old))
                            Engine.DestroyGameObjectNow(go);
                    old.loaded = false;
                }
                s_Loaded.Clear();
                s_Active = null;
            }
            var sd = new SceneData(load.name);
            s_Loaded.Add(sd);
            if (s_Active == null) s_Active = sd;

            Engine.s_BuildDepth++;
            SceneData previous = Engine.s_BuildScene;
            Engine.s_BuildScene = sd;
            try { s_Builders[load.name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                Engine.s_BuildScene = previous;
                Engine.s_BuildDepth--;
            }
            sd.loaded = true;
            if (Engine.s_BuildDepth == 0) Engine.ReconcileAll();
            // Progress stays at 0 until the whole load has run and then jumps to 1; Unity's
            // AsyncOperation reports intermediate progress while a scene loads.
            load.op.m_Progress = 1f;
            load.op.m_IsDone = true;
        }

        internal static void ResetState()
        {
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = null;
            s_DontDestroy = null;
            s_Performing = 0;
        }
    }
}
