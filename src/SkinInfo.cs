using UnityEngine;

/// <summary>
/// Datos de una skin del catálogo (Resources/Data/Skins). Una SkinInfo vacía (sin nombre) es la que
/// se devuelve para un nombre desconocido; su Thumbnail es null.
/// </summary>
public struct SkinInfo {
    public string Name;
    public PowerType Power;
    // Escenario del poder (uno de los FIELDS de Game); vacío en las skins normales.
    public string Planet;
    public Color MaterialColor;
    public Color RimColor;
    public float RimPower;
    public UnlockMode UnlockMode;
    public int GemsNeeded;
    public int MatchesNeeded;

    // Las imágenes se cargan por el nombre de la skin al pedirlas.
    public Sprite Thumbnail {
        get {
            if (string.IsNullOrEmpty(Name)) {
                return null;
            }
            return Resources.Load<Sprite>("Skins/Thumbnails/" + Name);
        }
    }

    public Sprite ScoreThumbnail {
        get {
            if (string.IsNullOrEmpty(Name)) {
                return null;
            }
            return Resources.Load<Sprite>("Skins/ScoreThumbnails/" + Name);
        }
    }
}
