using UnityEngine;

/// <summary>
/// Base de los manejadores únicos (IAPHandler, ConnectionHandler): el componente se crea en un
/// objeto propio la primera vez que se usa y sobrevive a las cargas de escena.
/// </summary>
public class SingletonHandler<T> : MonoBehaviour where T : MonoBehaviour {
    private static T m_Instance;

    protected static T _Instance {
        get {
            if (m_Instance == null) {
                GameObject go = new GameObject(typeof(T).Name);
                m_Instance = go.AddComponent<T>();
                DontDestroyOnLoad(go);
            }
            return m_Instance;
        }
    }
}
