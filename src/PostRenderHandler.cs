using UnityEngine;

/// <summary>
/// Va en la cámara principal: tras renderizar llama a OnPostRenderCall mientras mustCallPostRender
/// esté activo (VoronoiDiagram dibuja así la región del gatito).
/// </summary>
public class PostRenderHandler : MonoBehaviour {
    public event System.Action OnPostRenderCall;

    [HideInInspector]
    public bool mustCallPostRender;

    void OnPostRender() {
        if (mustCallPostRender && OnPostRenderCall != null) {
            OnPostRenderCall();
        }
    }
}
