using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Network proxy class for game. Contains rpc calls for both local and remote players.
/// Synchronises various data of a match between clients.
/// </summary>
public class GameNetwork : NetworkBehaviour
{
    public Game gameManager;

    [SerializeField]
    private BallNetwork ball;
    [SerializeField]
    private PlayerNetwork leftPlayer;
    [SerializeField]
    private PlayerNetwork rightPlayer;

    /// <summary>
    /// Assign to gameManager property of each object of type GameNetwork.
    /// </summary>
    private void Awake()
    {
        // gameManager must be assigned in the inspector; Awake dereferences it without a null
        // check.
        gameManager.GameNet = this;
    }

    public void SetField(string fieldName)
    {
        RpcSetField(fieldName);
    }

    [ClientRpc]
    private void RpcSetField(string fieldName)
    {
        // ConfigManager is written before gameManager.SetField runs, because SetField takes no
        // argument and the field name reaches it only through ConfigManager.
        if (!isLocalPlayer)
        {
            ConfigManager.Instance.Field = fieldName;
            gameManager.SetField();
        }
    }

    public void SetPhase(GamePhase phase)
    {
        RpcSetPhase(phase);
    }

    [ClientRpc]
    private void RpcSetPhase(GamePhase phase)
    {
        gameManager.Phase = phase;
    }

    /// <summary>
    /// Gets the left player.
    /// </summary>
    /// <value>The left player.</value>
    public PlayerNetwork LeftPlayer
    {
        get
        {
            return leftPlayer;
        }
    }

    /// <summary>
    /// Gets the right player.
    /// </summary>
    /// <value>The right player.</value>
    public PlayerNetwork RightPlayer
    {
        get
        {
            return rightPlayer;
        }
    }

    /// <summary>
    /// Gets the local player.
    /// </summary>
    /// <value>The local player.</value>
    public PlayerNetwork LocalPlayer
    {
        get
        {
            // Returns rightPlayer whenever leftPlayer is not the local player, including when
            // neither one is.
            return leftPlayer.isLocalPlayer ? leftPlayer : rightPlayer;
        }
    }

    /// <summary>
    /// Called when a goal was scored.
    /// </summary>
    /// <param name="team">Team.</param>
    public void OnGoal(TeamSide team)
    {
        RpcOnGoal(team);
    }

    /// <summary>
    /// Called on both clients to start the match.
    /// </summary>
    public void KickOff()
    {
        RpcKickOff();
    }

    [ClientRpc]
    private void RpcKickOff()
    {
        gameManager.SetPhase(GamePhase.Simulation);
    }

    /// <summary>
    /// Rpc call for when goal is scored.
    /// </summary>
    /// <param name="team">Team.</param>
    [ClientRpc]
    public void RpcOnGoal(TeamSide team)
    {
        // A ClientRpc also runs on a host, so goal processing here is limited to instances that
        // are not the server.
        if (isServer)
        {
            return;
        }

        gameManager.ProcessGoal(team);
    }

    /// <summary>
    /// Synchronizes the ball.
    /// </summary>
    public void UpdateBall(Ball b)
    {
        // Writing the SyncVars on the server sends them to clients at the ball's send interval,
        // where its hooks apply them.
        ball.Position = new SyncableFixedVector2(b.Position);
        ball.Velocity = new SyncableFixedVector2(b.Velocity);
    }

    /// <summary>
    /// Called when a match is initialised on both clients.
    /// </summary>
    /// <param name="fieldToUse">Field to use.</param>
    /// <param name="leftSkinName">Left skin name.</param>
    /// <param name="rightSkinName">Right skin name.</param>
    public void StartMatch(int fieldToUse, string leftSkinName, string rightSkinName)
    {
        RpcStartMatch(fieldToUse, leftSkinName, rightSkinName);
    }

    /// <summary>
    /// Rpc call for when a match is initialised on both clients.
    /// </summary>
    /// <param name="fieldToUse">Field to use.</param>
    /// <param name="leftSkinName">Left skin name.</param>
    /// <param name="rightSkinName">Right skin name.</param>
    [ClientRpc]
    private void RpcStartMatch(int fieldToUse, string leftSkinName, string rightSkinName)
    {
        gameManager.StartMatch(fieldToUse, leftSkinName, rightSkinName);
    }

    /// <inheritdoc />
    public void ClientDisconnected(NetworkConnection conn)
    {
        // Client-side and server-side disconnects end in the same ConnectionLost handling.
        gameManager.ConnectionLost();
    }

    /// <inheritdoc />
    public void ServerDisconnected(NetworkConnection conn)
    {
        gameManager.ConnectionLost();
    }

    /// <summary>
    /// Called when a client attempts to leave the match. Takes that client's local player and leaves the match.
    /// </summary>
    public void OnLeaveMatch()
    {
        // The local player is picked through LocalPlayer, so leaving acts on rightPlayer unless
        // leftPlayer is local.
        LocalPlayer.LeaveMatch();
    }

    /// <summary>
    /// Called when a player leaves the match (on server only).
    /// </summary>
    /// <param name="player">Player.</param>
    [Server]
    public void OnPlayerLeft(Player player)
    {
        // The player who leaves always loses: Left leaving gives Right the win, and Right leaving
        // gives Left the win.
        TeamSide winner = player.Team.Side == TeamSide.Left ? TeamSide.Right : TeamSide.Left;
        // The game is ended before either player is told the winner.
        gameManager.EndGame();
        LeftPlayer.MatchEnded(winner);
        RightPlayer.MatchEnded(winner);
    }

    /// <summary>
    /// Called when a new player joins on server.
    /// </summary>
    /// <param name="side">Side.</param>
    /// <param name="name">Name.</param>
    [Server]
    public void SetPlayerName(TeamSide side, string name)
    {
        RpcSetPlayerName(side, name);
    }

    /// <summary>
    /// Rpc for when a new player joins on server.
    /// </summary>
    /// <param name="side">Side.</param>
    /// <param name="name">Name.</param>
    [ClientRpc]
    private void RpcSetPlayerName(TeamSide side, string name)
    {
        gameManager.SetPlayerName(side, name);
    }
}
