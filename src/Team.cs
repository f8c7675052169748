using UnityEngine;
using FixMath.NET;

/// <summary>
/// Equipo: va en el objeto padre de sus gatitos. Guarda el poder de la skin y su energía (0 a 1),
/// que se muestra en la barra de energía cuando el equipo tiene una.
/// </summary>
public class Team : MonoBehaviour {
    public TeamSide Side;
    public Game game;

    private Power power;
    public Power Power {
        get {
            return power;
        }
        set {
            power = value;
        }
    }

    private EnergyBar energyBar;
    public EnergyBar EnergyBar {
        get {
            return energyBar;
        }
        set {
            energyBar = value;
        }
    }

    private Fix64 energy = Fix64.Zero;
    public Fix64 Energy {
        get {
            return energy;
        }
    }

    /// <summary>
    /// Suma la energía de un paso de simulación: PowerPerSecond por el deltaTime del juego, hasta uno.
    /// </summary>
    public void IncreaseEnergy() {
        SetEnergy(energy + power.PowerPerSecond * game.deltaTime, true);
    }

    public void SetEnergy(Fix64 amount, bool smooth) {
        if (amount < Fix64.Zero) {
            amount = Fix64.Zero;
        }
        if (amount > Fix64.One) {
            amount = Fix64.One;
        }
        energy = amount;
        if (energyBar != null) {
            energyBar.SetEnergy(energy, smooth);
        }
    }

    public void ResetEnergy() {
        SetEnergy(Fix64.Zero, false);
    }

    /// <summary>
    /// Solo con la barra llena y un poder de verdad (no NonPower).
    /// </summary>
    public bool CanUsePower() {
        return energy == Fix64.One && power != null && power.PowerType != PowerType.NonPower;
    }

    /// <summary>
    /// Ejecuta el poder con sus parámetros y vacía la barra.
    /// </summary>
    public void UsePower(string parameters) {
        power.Execute(parameters);
        ResetEnergy();
    }
}
