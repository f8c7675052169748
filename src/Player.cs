/*
 * Represents a side's player: its team, whether it is human, and its network link.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    public Team Team;

    public bool IsHuman;

    public string SelectedSkinName;

    private bool canSelectForPower;
    public bool CanSelectForPower {
        get { return canSelectForPower; }
        set { canSelectForPower = value; }
    }
    private bool canMove;
    public bool CanMove {
        get { return canMove; }
        set { canMove = value; }
    }
    private bool canKickOff;
    public bool CanKickOff {
        get { return canKickOff; }
        set { canKickOff = value; }
    }
    private PlayerNetwork playerNet;

    public PlayerNetwork PlayerNet {
        get { return playerNet; }
        set { playerNet = value; }
    }

    /// <summary>
    /// A kitten can be used only by its owner. Online, the owner must also be the local network
    /// player; offline, it must be human.
    /// </summary>
    public bool CanInteractWith(Kitten kitten) {
        if (kitten.Player != this) {
            return false;
        }

        if (ConfigManager.Instance.UsingNetworking) {
            return playerNet.isLocalPlayer;
        } else {
            return IsHuman;
        }
    }

    public void MatchEnded (TeamSide winnerSide) {
        playerNet.MatchEnded(winnerSide);
    }

    /// <summary>
    /// Offline play or the server raises team energy. The server then sends the raw fixed-point
    /// value to the clients.
    /// </summary>
    public void IncreaseEnergy()
    {
        if (!ConfigManager.Instance.UsingNetworking || playerNet.isServer)
        {
            Team.IncreaseEnergy();
        }

        if (playerNet != null && playerNet.isServer)
        {
            playerNet.SetEnergy(Team.Energy.RawValue);
        }
    }
}
