using UnityEngine;

#if UNITY_5_3 || UNITY_5_4 || UNITY_5_3_OR_NEWER
using UnityEngine.SceneManagement;
#endif

namespace ScreenLib
{
    public class SceneLoader : MonoBehaviour
    {
        public const float DEFAULT_LOADING_DELAY = 0.5f;

        private static SceneLoader m_Instance = null;
        public static SceneLoader Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    GameObject go = new GameObject("SceneLoader");
                    m_Instance = go.AddComponent<SceneLoader>();
                    DontDestroyOnLoad(go);
                }

                return m_Instance;
            }
        }

        public static bool CurrentSceneIsReady
        {
            get
            {
                return Instance.m_IsReady;
            }
            set
            {
                Instance.m_IsReady = value;
            }
        }

        public static float LoadingDelay
        {
            get
            {
                return Instance.m_LoadingDelay;
            }
            set
            {
                Instance.m_LoadingDelay = value;
            }
        }

        private enum LoadingStage
        {
            LOAD_IDLE,
            LOAD_INIT,
            LOAD_READY,
        }

        private AsyncOperation m_AsyncOp;
        private bool m_IsLoading;
        private bool m_IsReady;
        private bool m_SkipLoadingAnim;

        private float m_LoadingDelay = DEFAULT_LOADING_DELAY;
        private float m_LastTimeSinceLoad;

        private string m_NextSceneName = string.Empty;

        private LoadingStage m_LoadStage;

        private ILoadingScreen m_LoadingScreen;

        public static void RegisterLoadingScreen(ILoadingScreen loading)
        {
            DebugUtils.Assert(loading != null, "The given LoadingScreen cannot be null!");
            Instance.m_LoadingScreen = loading;
            Instance.m_LoadingScreen.m_OnLoadingCanBegin += Instance.OnLoadingCanBegin;
        }

        public static void Load(string sceneName, bool skipLoadingAnim = false)
        {
            Instance.m_NextSceneName = sceneName;
            Instance.m_LoadStage = LoadingStage.LOAD_INIT;
            Instance.m_SkipLoadingAnim = skipLoadingAnim;
            Instance.m_IsReady = false;

            if(Instance.m_LoadingScreen != null)
            {
                Instance.m_LoadingScreen.Show(true, skipLoadingAnim);
            }
            else
            {
                Instance.LoadNextScene();
            }
        }

        void OnLoadingCanBegin()
        {
            if (m_LoadStage == LoadingStage.LOAD_INIT)
            {
                LoadNextScene();
            }
        }

        void LoadNextScene()
        {
            m_IsLoading = true;

            if (!string.IsNullOrEmpty(m_NextSceneName))
            {
                m_AsyncOp = SceneManager.LoadSceneAsync(m_NextSceneName);
            }
            else
            {
                DebugUtils.LogError("SceneManager --> There is no scene to load!");
            }
        }

        void Update()
        {
            if (m_IsLoading && m_AsyncOp != null)
            {
                switch (m_LoadStage)
                {
                    case LoadingStage.LOAD_INIT:
                    {
                        if (m_LoadingScreen != null)
                        {
                            m_LoadingScreen.UpdateProgress(m_AsyncOp.progress);
                        }

                        if (m_AsyncOp.isDone && m_IsReady)
                        {
                            m_LastTimeSinceLoad = Time.realtimeSinceStartup;
                            m_LoadStage = LoadingStage.LOAD_READY;
                        }
                            break;
                    }

                    case LoadingStage.LOAD_READY:
                    {
                        if (Time.realtimeSinceStartup >= (m_LastTimeSinceLoad + m_LoadingDelay))
                        {
                            if (m_LoadingScreen != null)
                            {
                                m_LoadingScreen.Show(false, m_SkipLoadingAnim);
                            }

                            m_IsLoading = false;
                            m_LoadStage = LoadingStage.LOAD_IDLE;
                        }
                        break;
                    }
                }
            }
        }

        protected virtual void OnDestroy()
        {
            if(m_LoadingScreen != null)
            {
                Instance.m_LoadingScreen.m_OnLoadingCanBegin -= Instance.OnLoadingCanBegin;
            }
        }
    }
}
