// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine not rebuilt).
using System.Collections;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.m_Transform; } }

        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        internal override string GetNameInternal() { return m_GameObject != null ? m_GameObject.m_Name : m_Name; }

        internal override void SetNameInternal(string value)
        {
            if (m_GameObject != null) m_GameObject.m_Name = value; else m_Name = value;
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }
    }

    public partial class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                var mb = this as MonoBehaviour;
                // Toggling enabled sends OnEnable or OnDisable at once, as in Unity, except while
                // a scene builder runs. Then this call does nothing, and the behaviour is brought
                // in line when the whole registry is reconciled after the build.
                if (mb != null) Engine.ReconcileBehaviour(mb, true);
            }
        }

        /// <summary>For a MonoBehaviour: OnEnable has run and OnDisable has not since (false in Awake, as in Unity).</summary>
        public bool isActiveAndEnabled
        {
            get
            {
                var mb = this as MonoBehaviour;
                if (mb != null) return mb.m_EnabledState && !mb.m_Destroyed;
                return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
            }
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;        // Awake sent
        internal bool m_EnabledState;  // OnEnable sent, OnDisable not since
        internal bool m_Started;       // Start sent
        internal bool m_StartQueued;

        /// <summary>Runs the routine's first step now, the rest on the frame loop. Refused when the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Engine.StopCoroutine(routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
