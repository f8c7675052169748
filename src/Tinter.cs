using UnityEngine;

/// <summary>
/// Tiñe los materiales de un objeto (las vallas del diagrama de Voronoi).
/// </summary>
public class Tinter : MonoBehaviour {
    public void Tint(Color color) {
        // Incluye los inactivos: el diagrama tiñe las vallas del pool mientras están ocultas.
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) {
            r.material.color = color;
        }
    }
}
