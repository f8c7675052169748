using UnityEngine;

/// <summary>
/// Comprueba si hay conexión a internet antes de usar la tienda.
/// </summary>
public class ConnectionHandler : SingletonHandler<ConnectionHandler> {
    public static ConnectionHandler Instance { get { return _Instance; } }

    /// <summary>
    /// Responde con true si el dispositivo tiene alguna red disponible.
    /// </summary>
    public void CheckConnection(System.Action<bool> response) {
        bool connected = Application.internetReachability != NetworkReachability.NotReachable;
        response(connected);
    }
}
