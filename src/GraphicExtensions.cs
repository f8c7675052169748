using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Extensiones de los gráficos de UI (Image, Text...).
/// </summary>
public static class GraphicExtensions {
    /// <summary>
    /// Cambia solo la transparencia del color.
    /// </summary>
    public static void SetAlpha(this Graphic graphic, float alpha) {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
