using UnityEngine;

/// <summary>
/// Envoltorio de los mensajes de depuración del juego sobre UnityEngine.Debug.
/// </summary>
public static class DebugUtils {
    public static void Log(object message) {
        Debug.Log(message);
    }

    public static void LogWarning(object message) {
        Debug.LogWarning(message);
    }

    public static void LogError(object message) {
        Debug.LogError(message);
    }

    /// <summary>
    /// Si la condición no se cumple, registra el mensaje como error.
    /// </summary>
    public static void Assert(bool condition, string message) {
        if (!condition) {
            Debug.LogError("Assert: " + message);
        }
    }
}
