/*
 * Keeps a stack of open screens, drawn from the IScreen components under this object. Push and Pop
 * activate a screen, subscribe to it and start its open or close, keeping it disabled until its
 * transition-end event reaches OnTransitionEnd. OnTransitionEnd re-enables the screen and then
 * either calls OnEnter, or calls OnExit and deactivates it. The top screen gets Escape presses and
 * the EventSystem selection, and static members go through the single instance set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace ScreenLib
{
    public class ScreenManager : MonoBehaviour
    {
        public EventSystem m_EventSystem;
        public IScreen[] m_ScreensInScene;

        private Stack<IScreen> m_ActiveScreens = new Stack<IScreen>();

        private static ScreenManager m_Instance = null;
        public static ScreenManager Instance
        {
            get
            {
                return m_Instance;
            }
        }

        public void ClickSound()
        {
            // Play the given sound!
            SoundManager.Instance.PlaySfx("boton");
        }

        void Awake()
        {
            // A newer manager wins: the previous one's whole GameObject is destroyed.
            if(m_Instance)
            {
                Destroy(m_Instance.gameObject);
            }

            m_Instance = this;

            FindScreens();
        }

        void OnTransitionEnd(IScreen screen)
        {
            DebugUtils.Log("ScreenManager.OnTransitionEnd() --> " + screen); 
            screen.Enable();
            // Unsubscribing here pairs with the subscription in Push or Pop, so each transition
            // reports to the manager once.
            screen.m_OnTransitionEnd -= m_Instance.OnTransitionEnd;

            if (screen.IsOpenTransition)
            {
                screen.OnEnter();
            }
            else
            {
                screen.OnExit();
                screen.GetScreenGameObject().SetActive(false);
            }
        }

        /// <summary>
        /// Finds the screen components among the children and caches them.
        /// 
        /// Also disables all screens at startup, so we can activate them one by one.
        /// </summary>
        public static void FindScreens()
        {
            Resources.UnloadUnusedAssets();

            // Inactive children are included, and the array replaces anything assigned in the
            // inspector.
            Instance.m_ScreensInScene = Instance.GetComponentsInChildren<IScreen>(true);

            foreach (IScreen screen in Instance.m_ScreensInScene)
            {
                screen.GetScreenGameObject().SetActive(false);
            }
        }

        public static T Push<T>() where T : IScreen
        {
            T screen = default(T);

            for (int i = 0; i < Instance.m_ScreensInScene.Length; i++)
            {
                // Matching is by exact runtime type, so a subclass of T is not found.
                if (Instance.m_ScreensInScene[i].GetType() == typeof(T))
                {
                    screen = (T)Instance.m_ScreensInScene[i];

                    if (!Instance.m_ActiveScreens.Contains(screen))
                    {
                        Instance.m_ActiveScreens.Push(screen);
                        screen.GetScreenGameObject().SetActive(true);
						screen.GetScreenGameObject().transform.SetAsLastSibling();
                        // Subscribing before Open matters, because with no animations Open reports
                        // the end at once, so OnEnter runs before Push returns.
                        screen.m_OnTransitionEnd += m_Instance.OnTransitionEnd;
                        screen.Disable();
                        screen.Open();

                        if (Instance.m_EventSystem)
                        {
                            m_Instance.m_EventSystem.SetSelectedGameObject(screen.GetFirstSelectedControl());
                        }
                    }
                    else
                    {
                        // A screen already on the stack is not reopened, yet it is still returned
                        // and logged to analytics.
                        DebugUtils.LogWarning("ScreenManager.Push() --> Screen already in the stack: " + screen);
                    }
                    break;
                }
            }

            // If no screen matched, screen is null here: nothing is logged and null is returned.
            if (screen != null)
            {
                AnalyticsManager.Instance.LogScreenEvent(screen.ToString());
            }

            return screen;
        }

        public static IScreen Pop()
        {
            if (Instance.m_ActiveScreens.Count == 0)
            {
                return null;
            }

            IScreen screen = Instance.m_ActiveScreens.Pop();

            if (screen != null)
            {
                screen.m_OnTransitionEnd += m_Instance.OnTransitionEnd;
                screen.Disable();
                // The screen stays active until its close transition ends and OnTransitionEnd
                // deactivates it, while selection moves to the new top at once.
                screen.Close();

                if (CurrentActive() != null && Instance.m_EventSystem)
                {
                    m_Instance.m_EventSystem.SetSelectedGameObject(CurrentActive().GetFirstSelectedControl());
                }
            }

            return screen;
        }

        public static IScreen CurrentActive()
        {
            if (Instance.m_ActiveScreens.Count > 0)
            {
                return Instance.m_ActiveScreens.Peek();
            }

            return null;
        }

        /// <summary>
        /// Uses the same exact-type lookup as Push but opens nothing, and returns default(T) when
        /// no screen matches.
        /// </summary>
        public static T Get<T>() where T : IScreen
        {
            T screen = default(T);

            for (int i = 0; i < Instance.m_ScreensInScene.Length; i++)
            {
                if (Instance.m_ScreensInScene[i].GetType() == typeof(T))
                {
                    screen = (T)Instance.m_ScreensInScene[i];
                    break;
                }
            }

            return screen;
        }

        void Update()
        {
            // Escape, which Unity also reports for the Android back button, goes only to the
            // screen on top of the stack.
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                if(CurrentActive() != null)
                {
                    CurrentActive().OnBackPressed();
                }
            }
        }
    }
}
