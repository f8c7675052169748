/*
 * Base screen for ScreenManager. Each screen opens or closes either by setting an Animator bool
 * or, when there is no Animator with clips, by reporting the end of its transition at once. With
 * an Animator, animation events call OnFirstFrame or OnLastFrame to report the end, and
 * m_OnTransitionEnd passes it to whoever subscribed. Child buttons are cached by name in Awake,
 * and subclasses supply OnBackPressed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ScreenLib
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class AbstractScreen : MonoBehaviour, IScreen
    {
        public GameObject m_FirstSelectedControl;
        
        public bool m_UseASingleAnimationForTransitions = true;
        public string m_OpenBoolParameterName = "isOpen";

        protected Dictionary<string, Button> m_Buttons;
        protected Animator m_Animator;

        protected bool m_IsOpenTransition;
        
        public event OnTransitionEndDelegate m_OnTransitionEnd;

        public virtual bool HasTransitionEndDelegate
        {
            get
            {
                return m_OnTransitionEnd != null;
            }
        }

        protected virtual void Awake()
        {
            m_Buttons = new Dictionary<string, Button>();

            // Only active children are found here. When names repeat, the first button found is
            // kept and the rest are skipped with a warning.
            Button[] buttons = GetComponentsInChildren<Button>();

            foreach(Button button in buttons)
            {
                if(m_Buttons.ContainsKey(button.name))
                {
                    DebugUtils.LogWarning("This screen already has a button named " + button.name + "!");
                    continue;
                }
                
                m_Buttons.Add(button.name, button);
            }

            m_Animator = GetComponent<Animator>();
        }

        protected virtual bool HasScreenAnimations()
        {
            if(m_Animator)
            {
                // An Animator whose controller has no clips counts as having no animations, so
                // Open and Close then finish immediately.
                return m_Animator.runtimeAnimatorController.animationClips.Length > 0;
            }

            return false;
        }

        protected void CallEndTransitionDelegate()
        {
            if(m_OnTransitionEnd != null)
            {
                m_OnTransitionEnd(this);
            }
        }

        /// <summary>
        /// In single-animation mode, a close counts as finished at the clip's first frame and an
        /// open at its last frame; with separate animations, both finish at the last frame.
        /// </summary>
        public virtual void OnFirstFrame(AnimationEvent animEvent)
        {
            if (m_UseASingleAnimationForTransitions && !m_IsOpenTransition)
            {
                CallEndTransitionDelegate();
            }
        }

        public virtual void OnLastFrame(AnimationEvent animEvent)
        {
            // The condition reduces to !m_UseASingleAnimationForTransitions || m_IsOpenTransition.
            if (!m_UseASingleAnimationForTransitions || (m_UseASingleAnimationForTransitions && m_IsOpenTransition))
            {
                CallEndTransitionDelegate();
            }
        }

        public virtual bool IsOpenTransition
        {
            get
            {
                return m_IsOpenTransition;
            }
        }

        public virtual void Enable()
        {
            enabled = true;
        }

        public virtual void Disable()
        {
            enabled = false;
        }

        public virtual void Open()
        {
            // The direction flag is set before the transition starts because the end handler,
            // which may be called synchronously below, reads IsOpenTransition to choose between
            // OnEnter and OnExit.
            m_IsOpenTransition = true;

            if (m_Animator && HasScreenAnimations())
            {
                m_Animator.SetBool(m_OpenBoolParameterName, true);
            }
            else
            {
                CallEndTransitionDelegate();
            }
        }

        public virtual void Close()
        {
            m_IsOpenTransition = false;

            if (m_Animator && HasScreenAnimations())
            {
                m_Animator.SetBool(m_OpenBoolParameterName, false);
            }
            else
            {
                CallEndTransitionDelegate();
            }
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual GameObject GetFirstSelectedControl()
        {
            return m_FirstSelectedControl;
        }

        public virtual GameObject GetScreenGameObject()
        {
            return gameObject;
        }

        public abstract void OnBackPressed();
    }
}
