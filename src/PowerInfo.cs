/// <summary>
/// Datos de un poder del catálogo: el nombre (de él salen sus claves de idioma) y la energía que
/// gana por segundo de agarre de la pelota.
/// </summary>
public class PowerInfo {
    public string Name = string.Empty;
    public float powerPerSecond;
}
