// Enumerados del juego que comparten los scripts (equipos, modos, fases, poderes...).

/// <summary>
/// Lado de un equipo en el campo. None indica que no hay equipo (sin gol, empate).
/// </summary>
public enum TeamSide {
    None,
    Left,
    Right
}

/// <summary>
/// Modo de juego elegido en el menú principal.
/// </summary>
public enum GameMode {
    SinglePlayer,
    Multiplayer
}

/// <summary>
/// Variante del multijugador: en el mismo dispositivo, en red local o en línea.
/// </summary>
public enum MultiplayerGameMode {
    None,
    HotSeat,
    LAN,
    Online
}

/// <summary>
/// Papel del dispositivo en una partida en red local.
/// </summary>
public enum LANGameMode {
    Host,
    Client
}

/// <summary>
/// Fases de una partida. Waiting va primero porque es el valor de partida antes del primer Setup,
/// así el primer SetPhase(Setup) sí cambia de fase.
/// </summary>
public enum GamePhase {
    Waiting,
    Setup,
    Move,
    MoveRestricted,
    SelectingForPower,
    Ready,
    Simulation
}

/// <summary>
/// Resultado de una partida visto desde el jugador local.
/// </summary>
public enum MatchResult {
    Tie,
    Won,
    Lost
}

/// <summary>
/// Poder de una skin. Cada nombre es el de su clase Power, porque Game crea el poder por ese nombre.
/// </summary>
public enum PowerType {
    NonPower,
    BurnKitten,
    Lianas,
    Mud,
    StoneWall,
    MoveKitten
}

/// <summary>
/// Cómo se desbloquea una skin: gratis, con gemas o compartiendo en Facebook.
/// </summary>
public enum UnlockMode {
    Free,
    Gems,
    Facebook
}

/// <summary>
/// Eje local que usan RandomRocks y RandomRotation.
/// </summary>
public enum Axis {
    X,
    Y,
    Z
}
