using UnityEngine;

/// <summary>
/// Estado del anillo de selección de un gatito.
/// </summary>
public enum SelectionState {
    NONE,
    IDLE,
    MOVE,
    ROTATE
}

/// <summary>
/// Anillo bajo cada gatito: oculto en NONE y, si no, coloreado según el estado; mientras la posición
/// arrastrada no es legal se pinta con el color de inválido.
/// </summary>
public class Selection : MonoBehaviour {
    [SerializeField]
    private Color idleColor = Color.white;
    [SerializeField]
    private Color moveColor = Color.green;
    [SerializeField]
    private Color rotateColor = Color.yellow;
    [SerializeField]
    private Color invalidColor = Color.red;

    [SerializeField]
    private SelectionState state = SelectionState.NONE;
    [SerializeField]
    private bool isValid = true;

    public SelectionState State {
        get {
            return state;
        }
        set {
            state = value;
            Refresh();
        }
    }

    void Awake() {
        Refresh();
    }

    public void Validate() {
        isValid = true;
        Refresh();
    }

    public void Invalidate() {
        isValid = false;
        Refresh();
    }

    private void Refresh() {
        Color color;
        switch (state) {
            case SelectionState.MOVE:
                color = moveColor;
                break;
            case SelectionState.ROTATE:
                color = rotateColor;
                break;
            default:
                color = idleColor;
                break;
        }
        if (!isValid) {
            color = invalidColor;
        }
        foreach (Renderer ring in GetComponentsInChildren<Renderer>(true)) {
            ring.enabled = state != SelectionState.NONE;
            ring.material.color = color;
        }
    }
}
