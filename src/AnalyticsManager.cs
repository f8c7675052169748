using System.Collections.Generic;
using System.Text;

/// <summary>
/// Registro de eventos de analítica: las pantallas mostradas y los eventos del juego (partidas,
/// goles, compras...). Cada evento se escribe en el log.
/// </summary>
public class AnalyticsManager {
    private static AnalyticsManager m_Instance;
    public static AnalyticsManager Instance {
        get {
            if (m_Instance == null) {
                m_Instance = new AnalyticsManager();
            }
            return m_Instance;
        }
    }

    public void LogCustomEvent(string category, string action, Dictionary<string, string> parameters = null) {
        StringBuilder builder = new StringBuilder();
        builder.Append("Analytics: ").Append(category).Append(" / ").Append(action);
        if (parameters != null) {
            foreach (KeyValuePair<string, string> parameter in parameters) {
                builder.Append(" ").Append(parameter.Key).Append("=").Append(parameter.Value);
            }
        }
        DebugUtils.Log(builder.ToString());
    }

    public void LogScreenEvent(string screenName) {
        DebugUtils.Log("Analytics: Screen / " + screenName);
    }
}
