using UnityEngine;

/// <summary>
/// Rango de disolución del shader de un objeto (bloque de hielo de la pelota, muro de piedra).
/// Get/Set se usan como getter y setter de los tweens.
/// </summary>
public class Disolve : MonoBehaviour {
    private const string DISOLVE_PROPERTY = "_DisolveRange";

    [SerializeField]
    private float disolveRange;

    public float GetDisolveRange() {
        return disolveRange;
    }

    public void SetDisolveRange(float value) {
        disolveRange = value;
        // Se buscan los renderers en cada llamada: Ball la usa en su Awake, antes que el de este componente.
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) {
            r.material.SetFloat(DISOLVE_PROPERTY, value);
        }
    }
}
