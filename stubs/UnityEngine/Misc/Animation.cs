// Stand-in for Unity's Animator and state machine types (engine not rebuilt): parameters are kept, no clip is played; states the host declares are entered by their trigger and left when their length has passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        /// <summary>A state the host declares: entered by its trigger (or, with no trigger, when the animator starts).</summary>
        [Serializable]
        public class DeclaredState
        {
            public string trigger;
            public int triggerHash;
            public string name;
            public float length;
            public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        }

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private List<DeclaredState> m_States = new List<DeclaredState>();
        public float speed = 1f;

        // Runtime state: not copied by Instantiate, as a new Animator starts from its defaults.
        private Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private List<int> m_Triggers = new List<int>();
        private DeclaredState m_Current;
        private float m_StateTime;
        private bool m_Started;

        private static readonly HashSet<Animator> s_Running = new HashSet<Animator>(ReferenceEqualityComparer.Instance);
        private static bool s_AnyDeclared;

        static Animator()
        {
            Engine.OnFrame += UpdateAll;
            Engine.OnReset += () => { s_Running.Clear(); };
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                if ((object)m_Controller == null) m_Controller = new RuntimeAnimatorController { name = name };
                return m_Controller;
            }
            set { m_Controller = value; }
        }

        /// <summary>
        /// Host hook: declares a state. SetTrigger(triggerName) enters it (OnStateEnter of each behaviour); after
        /// length seconds it sends OnAnimationEnd(stateName) to this object, as an animation event would, and exits
        /// (OnStateExit). A null or empty trigger makes it the entry state, entered when the animator starts.
        /// </summary>
        public void DeclareState(string triggerName, string stateName, float length, params StateMachineBehaviour[] behaviours)
        {
            m_States.Add(new DeclaredState
            {
                trigger = triggerName,
                triggerHash = string.IsNullOrEmpty(triggerName) ? 0 : StringToHash(triggerName),
                name = stateName,
                length = length,
                behaviours = behaviours ?? new StateMachineBehaviour[0]
            });
            s_AnyDeclared = true;
        }

        /// <summary>Unity hashes names with CRC-32.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void SetTrigger(int id)
        {
            if (!m_Triggers.Contains(id)) m_Triggers.Add(id);
            // A declared state is entered at once when the animator is playing; otherwise when it starts.
            if (m_States.Count == 0 || !IsPlaying()) return;
            Begin();
            ConsumeTriggers();
        }

        /// <summary>The first declared behaviour of type T, or null.</summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (DeclaredState s in m_States)
                foreach (StateMachineBehaviour b in s.behaviours)
                    if (b is T) return (T)b;
            return null;
        }

        private bool IsPlaying()
        {
            return this != null && enabled && gameObject.activeInHierarchy;
        }

        private void ConsumeTriggers()
        {
            for (int i = 0; i < m_Triggers.Count; i++)
            {
                DeclaredState state = m_States.Find(s => s.triggerHash != 0 && s.triggerHash == m_Triggers[i]);
                if (state == null) continue;
                m_Triggers.RemoveAt(i);
                i--;
                Enter(state);
            }
        }

        private AnimatorStateInfo Info(DeclaredState s)
        {
            return new AnimatorStateInfo(s.name, s.length, s.length > 0 ? m_StateTime / s.length : 1f);
        }

        private void Enter(DeclaredState state)
        {
            if (m_Current != null) Exit(false);
            m_Current = state;
            m_StateTime = 0f;
            s_Running.Add(this);
            foreach (StateMachineBehaviour b in state.behaviours)
            {
                try { b.OnStateEnter(this, Info(state), 0); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private void Exit(bool finished)
        {
            DeclaredState state = m_Current;
            AnimatorStateInfo info = Info(state);
            if (finished)
            {
                try { gameObject.SendMessage("OnAnimationEnd", state.name, SendMessageOptions.DontRequireReceiver); }
                catch (Exception e) { Debug.LogException(e); }
            }
            m_Current = null;
            foreach (StateMachineBehaviour b in state.behaviours)
            {
                try { b.OnStateExit(this, info, 0); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Enters the entry state, if any, the first time the animator plays.
        private void Begin()
        {
            if (m_Started) return;
            m_Started = true;
            s_Running.Add(this);
            DeclaredState entry = m_States.Find(s => s.triggerHash == 0);
            if (entry != null) Enter(entry);
        }

        private void Tick(float dt)
        {
            Begin();
            ConsumeTriggers();
            if (m_Current == null) return;
            m_StateTime += dt * speed;
            foreach (StateMachineBehaviour b in m_Current.behaviours)
            {
                try { b.OnStateUpdate(this, Info(m_Current), 0); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (m_Current != null && m_StateTime >= m_Current.length) Exit(true);
        }

        // Stopping (object deactivated, animator disabled or destroyed) drops the state and triggers, as Unity
        // resets an Animator on disable; it starts again from its entry state.
        private void Stop()
        {
            m_Current = null;
            m_Triggers.Clear();
            m_Started = false;
        }

        private static void UpdateAll()
        {
            if (!s_AnyDeclared) return;
            float dt = Time.deltaTime;
            var live = new List<Animator>();
            foreach (Animator a in FindObjectsOfType<Animator>())
            {
                if (a.m_States.Count == 0 || !a.IsPlaying()) continue;
                live.Add(a);
                s_Running.Add(a);
            }
            foreach (Animator a in new List<Animator>(s_Running))
            {
                if (!a.IsPlaying()) { a.Stop(); s_Running.Remove(a); }
            }
            foreach (Animator a in live)
            {
                if (a.IsPlaying()) a.Tick(dt);
            }
        }
    }

    public abstract partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly float m_Length;
        private readonly float m_NormalizedTime;

        public AnimatorStateInfo(string name, float length, float normalizedTime)
        {
            m_Name = name;
            m_Length = length;
            m_NormalizedTime = normalizedTime;
        }
    }

    /// <summary>The argument of an animation event's method.</summary>
    public sealed class AnimationEvent
    {
    }

    public sealed class AnimationClip : Object
    {
    }

    /// <summary>Controller placeholder: no clips unless the host gives some.</summary>
    public partial class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];
        public AnimationClip[] animationClips { get { return m_Clips; } set { m_Clips = value ?? new AnimationClip[0]; } }
    }
}
