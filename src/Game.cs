using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Networking;
using UnityEngine.UI;
using FixMath.NET;
using SmartLocalization;
using DG.Tweening;
using ScreenLib;
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif

#if (UNITY_ANDROID || UNITY_IOS) && UNITY_PURCHASING
using Stores;
#endif
public class Game : MonoBehaviour {
    // Determines if the winner is set
    private bool gameOver;
    [SerializeField]
    private GameObject tutorialPrefab;
    // Reference to the players
    public Player LeftPlayer;
    public Player RightPlayer;
    public Player LocalPlayer {
        get {
            if (currentGameMode == GameMode.SinglePlayer || currentMultiplayerMode == MultiplayerGameMode.HotSeat) {
                DebugUtils.LogWarning("LocalPlayer only makes sense in multiplayer");
                return LeftPlayer;
            }
            if (LeftPlayer.PlayerNet.isLocalPlayer) {
                return LeftPlayer;
            } else if (RightPlayer.PlayerNet.isLocalPlayer) {
                return RightPlayer;
            }
            return null;
        }
    }
    private SelectForPowerFilter selectForPowerFilter;
    public static SelectForPowerAction selectForPowerAction;
    private GamePhase phase;
    public GamePhase Phase {
        get {
            return phase;
        }
        set {
            if (phase == value) {
                return;
            }

            phase = value;

            switch (phase) {
                case GamePhase.Setup:
                    LeftPlayer.CanMove = false;
                    RightPlayer.CanMove = false;
                    LeftPlayer.CanKickOff = false;
                    RightPlayer.CanKickOff = false;
                    Cam.SetAerialCamera(true, SetMovePhaseOn, false, 1f);
                    break;
                case GamePhase.SelectingForPower:
                    LeftPlayer.CanMove = false;
                    RightPlayer.CanMove = false;
                    LeftPlayer.CanKickOff = false;
                    RightPlayer.CanKickOff = false;
                    Cam.SetAerialCamera(true, null, false, 0.5f);
                    simulationStateBeforePausing = true;
                    PauseSimulation();
                    break;
                case GamePhase.Move:
                    LeftPlayer.CanMove = true;
                    RightPlayer.CanMove = true;
                    LeftPlayer.CanKickOff = currentMultiplayerMode == MultiplayerGameMode.HotSeat;
                    RightPlayer.CanKickOff = currentMultiplayerMode == MultiplayerGameMode.HotSeat;
                    goto case GamePhase.MoveRestricted;
                case GamePhase.MoveRestricted:
                    if (currentGameMode == GameMode.SinglePlayer) {
                        if (isFirstMove) {
                            aiController.MakeRandomMoves();
                        } else if (RightPlayer.CanMove) {
                            hud.Thinking = true;
                            aiController.MakeAIMoves(lastScoreTeam == TeamSide.Left);
                        }
                    }
                    if (ConfigManager.Instance.UsingNetworking) {
                        if (!simulationStateBeforePausing) {
                            hud.IsReadyButtonEnabled(true);
                        }
                    }
                    break;
                case GamePhase.Waiting:
                    LeftPlayer.CanMove = false;
                    RightPlayer.CanMove = false;
                    LeftPlayer.CanKickOff = false;
                    RightPlayer.CanKickOff = false;
                    if (ConfigManager.Instance.UsingNetworking) {
                        WaitingOpponent waitingOpponent = ScreenManager.Push<WaitingOpponent>();
                        waitingOpponent.Set("[WaitingForOpponent]");
                    }
                    break;
                case GamePhase.Ready:
                    LeftPlayer.CanMove = currentGameMode == GameMode.SinglePlayer;
                    RightPlayer.CanMove = false;
                    LeftPlayer.CanKickOff = lastScoreTeam == TeamSide.Right;
                    RightPlayer.CanKickOff = lastScoreTeam == TeamSide.Left;
                    if (currentGameMode == GameMode.SinglePlayer && lastScoreTeam == TeamSide.Left) {
                        hud.IsReadyButtonEnabled(true);
                        ball.IsInteractive = false;
                    } else if (currentGameMode == GameMode.Multiplayer && LocalPlayer != null && LocalPlayer.Team.Side == lastScoreTeam) {
                        //Waiting for Kick-off
                        ball.IsInteractive = false;
                        WaitingKickoff waitingKickOff = ScreenManager.Get<WaitingKickoff>();
                        waitingKickOff.Set("[WaitingForKickOff]");
                    } else {
                        ball.IsInteractive = true;
                        if (ScreenManager.CurrentActive() != null && ScreenManager.CurrentActive().GetType() == typeof(WaitingKickoff)) {
                            ScreenManager.Pop();
                        }
                    }
                    break;
                case GamePhase.Simulation:
                    if (ConfigManager.Instance.UsingNetworking) {
                        gameNet.LeftPlayer.Ready = false;
                        gameNet.RightPlayer.Ready = false;
                        gameNet.LeftPlayer.Synched = false;
                        gameNet.RightPlayer.Synched = false;
                    }
                    LeftPlayer.CanKickOff = false;
                    RightPlayer.CanKickOff = false;
                    ShowTeamDisabledExceptGivenCat(null, teamLeftKittens, false);
                    ShowTeamDisabledExceptGivenCat(null, teamRightKittens, false);
                    LastMovedKitten = null;
                    lastMovedKittenLeft = null;
                    lastMovedKittenRight = null;
                    if (ScreenManager.CurrentActive() != null && ScreenManager.CurrentActive().GetType() == typeof(WaitingKickoff)) {
                        ScreenManager.Pop();
                    }
                    SoundManager.Instance.PlaySfx("tocapelota",false);
                    OnKickOff();
                    ReleaseBall();
                    gameTime = Fix64.Zero;
                    foreach (Kitten kitten in poolKittens) {
                        kitten.UseEditionCollider(false);
                    }
                    if (currentGameMode == GameMode.SinglePlayer) {
                        aiController.StartBallSampling();
                    }
                    LeftPlayer.CanMove = false;
                    RightPlayer.CanMove = false;
                    break;
            }
        }
    }
    public void SetPhase(GamePhase phase) {
        if (ConfigManager.Instance.UsingNetworking && phase != GamePhase.Waiting) {
            gameNet.SetPhase(phase);
        } else {
            Phase = phase;
        }
    }
    // Reference to the Voronoi class component
    private VoronoiDiagram voronoi;
    public VoronoiDiagram Voronoi {
        get {
            return voronoi;
        }
    }
    public int maxScore;
    public bool lookAtRotation;
    [HideInInspector]
    public InGameHUD hud;
    [HideInInspector]
    public GameObject timeOut;
    [HideInInspector]
    public CanvasGroup settingsPanel;
    bool simulationStateBeforePausing;
    private bool isFirstMove;
    private SkinInfo kitenAISkin;
    private bool isPaused;
    // Settings panel open/Close
    public bool IsPaused {
        get {
            return isPaused;
        }
        set {
            isPaused = value;
        }
    }
    private Kitten lastMovedKitten;
    private Kitten LastMovedKitten {
        get {
            return lastMovedKitten;
        }
        set {
            if (lastMovedKitten != null) {
                lastMovedKitten.GetComponentInChildren<Selection>().State = SelectionState.NONE;
            }
            if (value != null && Phase != GamePhase.SelectingForPower) {
                value.GetComponentInChildren<Selection>().State = SelectionState.IDLE;
            }
            lastMovedKitten = value;
            if (hud != null) {
                if (lastMovedKitten == null) {
                    hud.IsUndoMoveButtonEnabled(false);
                } else {
                    if (!isFirstMove && (currentGameMode == GameMode.SinglePlayer || currentMultiplayerMode != MultiplayerGameMode.HotSeat)) {
                        hud.IsUndoMoveButtonEnabled(true);
                    }
                }
            }
        }
    }

    private Kitten lastMovedKittenLeft;
    private Kitten lastMovedKittenRight;
    private FixedVector2 lastMovedKittenLeftPosition;
    private Fix64 lastMovedKittenLeftShootAngle;
    private FixedVector2 lastMovedKittenRightPosition;
    private Fix64 lastMovedKittenRightShootAngle;

    [SerializeField]
    private Ball ball;

    public Fix64 gravityForce = (Fix64)1000f;

    private Vector3 offsetTouch;
    private Vector3 lastValidPosition;
    private Quaternion rotationOnDown;
    private bool isRotating;
    private bool isMoving;
    private bool isTouchingBall;
    [HideInInspector]
    public bool isPlayingSimulation = false;
    public bool isPredictingGoal    = false;
    private bool isInMovePhase      = false;
    private float momentOfDown;
    [SerializeField]
    private CameraMove cam;
    public CameraMove Cam {
        get {
            return cam;
        }
        set {
            cam = value;
        }
    }

    // Mouse position in previous frame
    Vector3 previousMousePosition;

    [SerializeField]
    private Light defaultLight;
    Scenery scenery;

    [Header("Cheats (Cuidado al buildear...)")]
    [Tooltip("Nombre del escenario que se quiere cargar siempre")]
    public string sceneryOverride;
    [Tooltip("Nombre del poder para equipo izquierdo")]
    public string LeftTeamSkinOverride;
    [Tooltip("Nombre del poder para equipo derecho")]
    public string RightTeamSkinOverride;

    [Space]
    private List<Power> powersToEndAtEndOfTurn;
    public List<Power> PowersToEndAtEndOfTurn {
        get {
            return powersToEndAtEndOfTurn;
        }
        set {
            powersToEndAtEndOfTurn = value;
        }
    }
    private List<Power> powersToEndOnRelease;
    public List<Power> PowersToEndOnRelease {
        get {
            return powersToEndOnRelease;
        }
        set {
            powersToEndOnRelease = value;
        }
    }

    private TeamSide lastScoreTeam = TeamSide.None;
    public Fix64 deltaTime = (Fix64)0.02f;
    private Fix64 gameTime = Fix64.Zero;
    private TeamSide predictionGoalTeam;
    private static readonly Fix64 MAX_PREDICTION_TIME = (Fix64)60;
    private bool matchStarted;
    private GameNetwork gameNet;
    public GameNetwork GameNet {
        get {
            return gameNet;
        }
        set {
            gameNet = value;
        }
    }
    private static readonly string[] FIELDS = new string[] {
        "Field_A",
        "Field_B",
        "Field_C",
        "Field_D",
        "Field_E",
        "Field_F",
        "Field_G",
        "Field_H"
    };
    private AIController aiController;
    private GameMode currentGameMode;
    private MultiplayerGameMode currentMultiplayerMode;
    private Kitten[] poolKittens;
    public Kitten[] PoolKittens {
        get {
            return poolKittens;
        }
    }
    private Kitten[] teamRightKittens;
    private Kitten[] teamLeftKittens;
    [System.NonSerialized]
    public int scoreLeftTeam;
    [System.NonSerialized]
    public int scoreRightTeam;
    public delegate void GameEndDelegate();
    public GameEndDelegate gameEndDelegate;

    public TeamSide PredictGoal() {
        isPredictingGoal = true;
        ResetForPredictor();
        predictionGoalTeam = TeamSide.None;
        gameTime = Fix64.Zero;
        // A shot that scores no goal within MAX_PREDICTION_TIME seconds counts as no goal.
        while (gameTime < MAX_PREDICTION_TIME) {
            FixedUpdate();
            if (predictionGoalTeam != TeamSide.None) {
                isPredictingGoal = false;
                DebugUtils.Log((predictionGoalTeam == TeamSide.Left ? "< " : "> ") + (float)gameTime);
                return predictionGoalTeam;
            }
        }
        isPredictingGoal = false;
        ResetForPredictor();
        return TeamSide.None;
    }

    private bool CanMoveKitten(Kitten k) {
        if (!k.Player.CanInteractWith(k)) {
            return false;
        }
        if (isFirstMove) {
            return k.Player.CanMove;
        }
        // Team's left
        if (k.team == TeamSide.Left) {
            if (lastMovedKittenLeft == null || lastMovedKittenLeft == k) {
                return true;
            }
        }
        // Team's right
        if (k.team == TeamSide.Right) {
            if (lastMovedKittenRight == null || lastMovedKittenRight == k) {
                return true;
            }
        }
        return false;
    }

    void Awake() {
        PowersToEndAtEndOfTurn = new List<Power>();
        PowersToEndOnRelease = new List<Power>();
        currentGameMode = ConfigManager.Instance.CurrentGameMode;
        currentMultiplayerMode = ConfigManager.Instance.CurrentMultiplayerGameMode;
        // Get the components that are attached to the board object
        voronoi = GetComponent<VoronoiDiagram>();

        SetPoolOfKittens();
        SoundManager.Instance.PlayMusic("music_ingame", true);
        if (!string.IsNullOrEmpty(LeftTeamSkinOverride)) {
            ConfigManager.Instance.LeftTeamSkin = UserProfile.Instance.GetSkinInfo(LeftTeamSkinOverride);
        }

        if (!string.IsNullOrEmpty(RightTeamSkinOverride)) {
            ConfigManager.Instance.RightTeamSkin = UserProfile.Instance.GetSkinInfo(RightTeamSkinOverride);
        }

    }

    public void Initialize() {

        if (currentGameMode == GameMode.SinglePlayer || currentMultiplayerMode == MultiplayerGameMode.HotSeat) {

            int fieldToUse = UnityEngine.Random.Range(0, 2);
            StartMatch(fieldToUse, ConfigManager.Instance.LeftTeamSkin.Name, ConfigManager.Instance.RightTeamSkin.Name);
        } else {
            MyNetworkManager manager = FindObjectOfType<MyNetworkManager>();
            manager.StartNetworking();
            SearchingOpponent searchingOpponent = ScreenManager.Push<SearchingOpponent>();
            searchingOpponent.Set("[SearchingOpponent]");
            searchingOpponent.EnableButton(BackToMainMenu);
        }
    }
    public void StartMatch(int fieldToUse, string leftSkinName, string rightSkinName) {
        var screenActive = ScreenManager.CurrentActive();
        if (screenActive != null && screenActive.GetType() == typeof(SearchingOpponent)) {
            ScreenManager.Pop();
        }

        LeftPlayer.SelectedSkinName = leftSkinName;
        SetKittensSkin(TeamSide.Left, leftSkinName);
        RightPlayer.SelectedSkinName = rightSkinName;
        SetKittensSkin(TeamSide.Right, rightSkinName);

        if (string.IsNullOrEmpty(ConfigManager.Instance.LeftTeamSkin.Planet)) {
            ContinueStartMatch();
        } else {
            if (ConfigManager.Instance.LeftTeamSkin.Planet == ConfigManager.Instance.RightTeamSkin.Planet) {
                ConfigManager.Instance.Field = ConfigManager.Instance.LeftTeamSkin.Planet;
                ContinueStartMatch();
            } else {
                RandomFieldSelector rSelector = ScreenManager.Push<RandomFieldSelector>();
                rSelector.RandomizeField(this, fieldToUse, leftSkinName, rightSkinName);
            }
        }
    }

    public void ContinueStartMatch() {
        var screenActive = ScreenManager.CurrentActive();
        if (screenActive != null && screenActive.GetType() == typeof(RandomFieldSelector)) {
            ScreenManager.Pop();
        }
        switch (currentGameMode) {
            case GameMode.SinglePlayer:
                LeftPlayer.name = "HumanPlayer";
                RightPlayer.name = "AIPlayer";
                LeftPlayer.IsHuman = true;
                RightPlayer.IsHuman = false;
                if (Social.localUser.authenticated) {
                    SetPlayerName(TeamSide.Left, Social.localUser.userName);
                } else {
                    SetPlayerName(TeamSide.Left, SmartLocalization.LanguageManager.Instance.GetTextValue("[You]"));
                }

                SetPlayerName(TeamSide.Right, SmartLocalization.LanguageManager.Instance.GetTextValue("[CPU]"));
                break;
            case GameMode.Multiplayer:
                LeftPlayer.name = "Player1";
                RightPlayer.name = "Player2";

                LeftPlayer.IsHuman = true;
                RightPlayer.IsHuman = true;
                SetPlayerName(TeamSide.Left, SmartLocalization.LanguageManager.Instance.GetTextValue("[Player1]"));
                SetPlayerName(TeamSide.Right, SmartLocalization.LanguageManager.Instance.GetTextValue("[Player2]"));

                break;
        }

        if (currentGameMode == GameMode.SinglePlayer || currentMultiplayerMode == MultiplayerGameMode.HotSeat) {
            LeftPlayer.SelectedSkinName = ConfigManager.Instance.LeftTeamSkin.Name;
            RightPlayer.SelectedSkinName = ConfigManager.Instance.RightTeamSkin.Name;
        }
        if (currentGameMode == GameMode.Multiplayer && currentMultiplayerMode != MultiplayerGameMode.HotSeat) {
            if (string.IsNullOrEmpty(sceneryOverride)) {
                gameNet.SetField(ConfigManager.Instance.Field);
            } else {
                gameNet.SetField(sceneryOverride);
            }
        } else {

            SetField();
        }
        if (currentGameMode == GameMode.SinglePlayer) {
            aiController = teamRightKittens[0].transform.GetComponentInParent<AIController>();
            aiController.Initialize();
        }
        Reset();
    }
    public void SetPlayerName(TeamSide playerSide, string playerName) {
        if (playerSide == TeamSide.Left) {
            this.hud.LeftPlayerName = playerName;
        }
        if (playerSide == TeamSide.Right) {
            this.hud.RightPlayerName = playerName;
        }
    }
    private void SetPoolOfKittens() {
        GameObject[] kittens = GameObject.FindGameObjectsWithTag("Kitten").OrderBy(go => go.name).ToArray();
        poolKittens = new Kitten[kittens.Count()];
        List<Kitten> teamRight = new List<Kitten>();
        List<Kitten> teamLeft = new List<Kitten>();
        for (int i = 0; i < kittens.Count(); i++) {
            poolKittens[i] = kittens[i].GetComponent<Kitten>();
            if (poolKittens[i].team == TeamSide.Right) {
                teamRight.Add(poolKittens[i]);
            } else
                teamLeft.Add(poolKittens[i]);
        }
        teamRightKittens = teamRight.ToArray();
        teamLeftKittens = teamLeft.ToArray();
        if (currentGameMode == GameMode.SinglePlayer) {
            aiController = teamRightKittens[0].transform.GetComponentInParent<AIController>();
        }
    }

    void PositionateKittensForHotSeat(Vector3 startPos) {
        foreach (Kitten kitten in poolKittens) {
            kitten.gameObject.SetActive(false);
        }
        Kitten[][] teams = new Kitten[][] { teamLeftKittens, teamRightKittens };
        int direction = 1;
        switch (ConfigManager.Instance.KittensAmount) {
            case 1:
                direction = 1;
                for (int i = 0; i < 2; i++) {
                    teams[i][0].gameObject.SetActive(true);
                    teams[i][0].transform.position = new Vector3(startPos.x, startPos.y, startPos.z + 5 * direction);
                    direction = -1;

                }
                break;
            case 2:
                direction = 1;
                for (int i = 0; i < 2; i++) {
                    teams[i][0].gameObject.SetActive(true);
                    teams[i][0].transform.position = new Vector3(startPos.x - 3, startPos.y, startPos.z + 5 * direction);
                    teams[i][1].gameObject.SetActive(true);
                    teams[i][1].transform.position = new Vector3(startPos.x + 3, startPos.y, startPos.z + 5 * direction);
                    direction = -1;
                }
                break;
            case 3:
                direction = 1;
                for (int i = 0; i < 2; i++) {
                    teams[i][0].gameObject.SetActive(true);
                    teams[i][0].transform.position = new Vector3(startPos.x, startPos.y, startPos.z + 5 * direction);
                    teams[i][1].gameObject.SetActive(true);
                    teams[i][1].transform.position = new Vector3(startPos.x - 3, startPos.y, startPos.z + 10 * direction);
                    teams[i][2].gameObject.SetActive(true);
                    teams[i][2].transform.position = new Vector3(startPos.x + 3, startPos.y, startPos.z + 10 * direction);
                    direction = -1;
                }
                break;
            default:
                direction = 1;
                for (int i = 0; i < 2; i++) {
                    teams[i][0].gameObject.SetActive(true);
                    teams[i][0].transform.position = new Vector3(startPos.x, startPos.y, startPos.z + 5 * direction);
                    teams[i][1].gameObject.SetActive(true);
                    teams[i][1].transform.position = new Vector3(startPos.x - 3, startPos.y, startPos.z + 10 * direction);
                    teams[i][2].gameObject.SetActive(true);
                    teams[i][2].transform.position = new Vector3(startPos.x + 3, startPos.y, startPos.z + 10 * direction);
                    teams[i][3].gameObject.SetActive(true);
                    teams[i][3].transform.position = new Vector3(startPos.x, startPos.y, startPos.z + 17 * direction);
                    direction = -1;
                }
                break;
        }
    }

    public void OnSceneLoaded(string sceneName) {
        Debriefing debriefing = ScreenManager.Get<Debriefing>();
        debriefing.m_GameManager = this;
        PauseScreen pauseScreen = ScreenManager.Get<PauseScreen>();
        pauseScreen.m_GameManager = this;
        hud.SetPauseButtonCallback(TogglePause);
        hud.SetUndoMoveButtonCallback(UndoMove);
        hud.SetKickOffButtonCallback(OnKickOffButtonClicked);
        hud.IsReadyButtonEnabled(false);
        hud.IsUndoMoveButtonEnabled(false);
        BoardsController.ShowFront(BoardsController.BoardType.RIGHT_WINNER);
        SceneLoader.CurrentSceneIsReady = true;
    }

    public void SetField() {
        string sceneryName = "";
        if (!string.IsNullOrEmpty(ConfigManager.Instance.Field)) {
            sceneryName = ConfigManager.Instance.Field;
        } else {
            if (string.IsNullOrEmpty(sceneryOverride)) {
                sceneryName = FIELDS[UnityEngine.Random.Range(0, FIELDS.Length)];
            } else {
                sceneryName = sceneryOverride;
            }
        }
        RefreshScenery(sceneryName);
    }
    void RefreshScenery(string sceneryName) {
        GameObject prefabScenery = (GameObject)UnityEngine.Resources.Load("Prefabs/Sceneries/" + sceneryName);
        if (prefabScenery == null) {
            return;
        }
        GameObject oldScenery = GameObject.Find("Scenery");
        if (oldScenery) {
            Destroy(oldScenery);
        }

        prefabScenery = Instantiate(prefabScenery);
        prefabScenery.name = "Scenery";
        if (prefabScenery.GetComponentInChildren<Light>()) {
            defaultLight.gameObject.SetActive(false);
        } else {
            defaultLight.gameObject.SetActive(true);
        }
    }
    public void AddGoal(TeamSide team) {
        switch (team) {
            case TeamSide.Left:
                scoreLeftTeam++;
                BoardsController.ShowFront(BoardsController.BoardType.LEFT_SCORE);
                hud.SetScore(team, scoreLeftTeam);
                break;
            case TeamSide.Right:
                scoreRightTeam++;
                BoardsController.ShowFront(BoardsController.BoardType.RIGHT_SCORE);
                hud.SetScore(team, scoreRightTeam);
                break;
            default:
                break;
        }
    }

    private void UndoMove() {
        SoundManager.Instance.PlaySfx("boton",false);

        // Return to original position
        if (lastMovedKittenLeft != null) {
            lastMovedKittenLeft.pos = lastMovedKittenLeftPosition;
            lastMovedKittenLeft.shootAngle = lastMovedKittenLeftShootAngle;
            lastMovedKittenLeft.UpdateViewPosDir();
        }
        if (lastMovedKittenRight != null) {
            lastMovedKittenRight.pos = lastMovedKittenRightPosition;
            lastMovedKittenRight.shootAngle = lastMovedKittenRightShootAngle;
            lastMovedKittenRight.UpdateViewPosDir();
        }
        ShowTeamDisabledExceptGivenCat(null, teamLeftKittens, false);
        ShowTeamDisabledExceptGivenCat(null, teamRightKittens, false);
        hud.IsUndoMoveButtonEnabled(false);
        voronoi.Redraw();
        voronoi.StopDrawingVoronoiRegion();
        LastMovedKitten = null;
        lastMovedKittenLeft = null;
        lastMovedKittenRight = null;
    }

    public void PauseSimulation() {
        isPlayingSimulation = false;
    }
    public void ResumeSimulation() {
        isPlayingSimulation = true;
    }

    public void LeaveMatch() {
        if (ConfigManager.Instance.UsingNetworking) {
            gameNet.OnLeaveMatch();
        } else {
            EndGame();
            if (currentGameMode == GameMode.SinglePlayer) {
                SetWinner(TeamSide.Right);
            } else
                SetWinner(TeamSide.None);
        }
    }

    public void BackToMainMenu() {
        if (ConfigManager.Instance.UsingNetworking) {
            MyNetworkManager networkManager = FindObjectOfType<MyNetworkManager>();
            networkManager.LeaveMatch();
            Destroy(networkManager.gameObject);
            NetworkManager.Shutdown();
        }
        SceneLoader.Load("MainMenu");
    }
    public void PlayAgain() {
        Reset();
    }
    public void PlayNew() {
        SetField();
        SkinInfo  skin  = ConfigManager.Instance.RightTeamSkin;
        SkinInfo skinRandom = UserProfile.Instance.GetRandomSkinInfo(skin.Name, true, skin.Power != PowerType.NonPower);
        RightPlayer.SelectedSkinName = skinRandom.Name;
        Reset();
    }

    void Reset() {
        gameTime = Fix64.Zero;
        gameOver = false;
        matchStarted = true;
        maxScore = ConfigManager.Instance.TargetScore;
        scoreLeftTeam = scoreRightTeam = 0;
        isFirstMove = true;
        lastScoreTeam = TeamSide.None;
        LastMovedKitten = null;
        lastMovedKittenLeft = null;
        lastMovedKittenRight = null;
        simulationStateBeforePausing = false;
        IsPaused = false;

        voronoi.IlegalFence(false);
        ShowTeamDisabledExceptGivenCat(null, teamLeftKittens, false);
        ShowTeamDisabledExceptGivenCat(null, teamRightKittens, false);
        ResetBall();
        ResetTrail();
        PauseSimulation();
        LeftPlayer.CanSelectForPower = false;
        RightPlayer.CanSelectForPower = false;
        currentGameMode = ConfigManager.Instance.CurrentGameMode;
        PositionateKittensForHotSeat(ball.transform.position);

        foreach (Kitten kitty in poolKittens) {
            kitty.Reset();
        }
        SetKittensSkin(TeamSide.Left, LeftPlayer.SelectedSkinName);
        SetKittensSkin(TeamSide.Right, RightPlayer.SelectedSkinName);
        voronoi.Redraw();
        BoardsController.ShowFront(BoardsController.BoardType.RIGHT_WINNER);
        SetPhase(GamePhase.Setup);
        LeftPlayer.Team.ResetEnergy();
        RightPlayer.Team.ResetEnergy();
        foreach (Power p in PowersToEndAtEndOfTurn) {
            p.End();
        }
        foreach (Power p in PowersToEndOnRelease) {
            p.End();
        }
        hud.SetScore(0, 0);
        hud.SetTime(0f);
    }

    public void SetKittensSkin(TeamSide side, string skinName) {
        SkinInfo skinInfo = UserProfile.Instance.GetSkinInfo(skinName);
        Kitten[] teamKittens;
        Player player;
        if (side == TeamSide.Left) {
            teamKittens = teamLeftKittens;
            player      = LeftPlayer;
            ConfigManager.Instance.LeftTeamSkin  = skinInfo;
        } else {
            teamKittens = teamRightKittens;
            player      = RightPlayer;
            ConfigManager.Instance.RightTeamSkin = skinInfo;
        }
        SetKittensTextures(teamKittens, skinName);
        player.Team.Power = (Power)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(skinInfo.Power.ToString());
        player.Team.Power.Game = this;
        player.Team.Power.Setup(side, skinInfo.Power);
        if (player.Team.EnergyBar != null) {
            player.Team.EnergyBar.Initialize();

        }
        player.Team.ResetEnergy();
    }
    private void SetKittensTextures(Kitten[] kittens, string skinName) {
        foreach (Kitten kitten in kittens) {
            kitten.SetSkin(skinName);
            if (skinName == "Rockies") {
                kitten.SetFace(Kitten.KittenFace.NONE);
            }
            else
                kitten.SetFace(Kitten.KittenFace.NORMAL);
        }
    }
    public void SetTeamTransforms(TeamSide side, Vector3[] positions, Quaternion[] rotations, bool smooth = false) {

        if (ScreenManager.CurrentActive() != null && ScreenManager.CurrentActive().GetType() == typeof(WaitingOpponent)) {
            ScreenManager.Pop();
        }

        Kitten[] teamKittens = side == TeamSide.Left ? teamLeftKittens : teamRightKittens;
        for (int i = 0; i < teamKittens.Length; i++) {
            Transform trans = teamKittens[i].transform;
            if (smooth) {
                trans.DOMove(positions[i], 1);
                trans.DORotateQuaternion(rotations[i], 1);
            } else {
                trans.position = positions[i];
                trans.rotation = rotations[i];
            }
        }
    }
    public void ReleaseBall() {

        foreach (Power p in PowersToEndOnRelease) {
            p.End();
        }
        PowersToEndOnRelease.Clear();
        ResetTrail();
        ResumeSimulation();
    }
    public Collider GetFloor() {
        return gameObject.GetComponent<Collider>();
    }

    void ResetForPredictor() {
        foreach (Kitten kitten in poolKittens) {
            kitten.resetPhysics();
        }
        ball.Reset();
    }
    void ResetTrail() {
        foreach (Kitten kitten in poolKittens) {
            kitten.resetPhysics();
        }
        ball.ResetTrail();
    }
    void ResetBall() {
        foreach (Kitten kitten in poolKittens) {
            kitten.resetPhysics();
        }
        ball.Reset();
    }

    private Vector3 GetInputTouch() {
        if (Application.isMobilePlatform) {
            return Input.GetTouch(0).position;
        }
        return Input.mousePosition;
    }
    private Kitten FindNearKitten(FixedVector2 pos) {
        Fix64 minDist = Fix64.MaxValue;
        Kitten ret    = null;
        foreach (Kitten kitten in poolKittens) {
            if (kitten.transparentToBall) {
                continue;
            }
            if (!kitten.isActiveAndEnabled) {
                continue;
            }
            Fix64 distSq = kitten.pos.SquaredDist(pos);
            if (distSq < minDist) {
                minDist = distSq;
                ret = kitten;
            }
        }
        return ret;

    }
    private void OnKickOffButtonClicked() {
        switch (currentGameMode) {
            case GameMode.SinglePlayer:
                SetPhase(GamePhase.Simulation);
                ShowTeamDisabledExceptGivenCat(null, teamLeftKittens, false);
                ShowTeamDisabledExceptGivenCat(null, teamRightKittens, false);
                LastMovedKitten = null;
                break;
            case GameMode.Multiplayer:
                {
                    Phase = GamePhase.Waiting;
                    if (LocalPlayer != null) {
                        LocalPlayer.PlayerNet.SetReady(LocalPlayer.Team.Side == TeamSide.Left ? teamLeftKittens : teamRightKittens);
                        ShowTeamDisabledExceptGivenCat(null, teamLeftKittens, false);
                        ShowTeamDisabledExceptGivenCat(null, teamRightKittens, false);
                        LastMovedKitten = null;
                    } else {
                        DebugUtils.LogWarning("Waiting state shouldn't be called in the server");
                    }
                    break;
                }
        }
        hud.IsReadyButtonEnabled(false);
    }

    void MouseDown() {
        if (gameOver) {
            return;
        }
        momentOfDown = Time.time;
        foreach (var kitten in poolKittens) {
            kitten.isOverlappingSomething = false;
        }
        Vector3 touchPos = PointerToXZPlanePosition(GetInputTouch());
        isRotating = false;
        isMoving = false;
        if (Phase == GamePhase.Move || Phase == GamePhase.MoveRestricted || Phase == GamePhase.Ready || Phase == GamePhase.SelectingForPower) {
            if (ball.IsInteractive) {
                if (!ConfigManager.Instance.UsingNetworking || simulationStateBeforePausing && LocalPlayer.CanKickOff) {
                    var distanceToBall = (ball.transform.position - touchPos).magnitude;
                    if (distanceToBall < 2) {
                        isTouchingBall = true;
                        return;
                    }
                }
            }
            ball.TurnClickable(false);
            ball.TurnLight(false);
            Kitten touchedKitten = FindNearKitten(new FixedVector2((Fix64)touchPos.x, (Fix64)touchPos.z));
            if (Phase == GamePhase.SelectingForPower) {
                if (!CanSelectForPower(touchedKitten)) {
                    touchedKitten = null;
                    LastMovedKitten = null;
                    return;
                }
                var distance = Vector3.Distance(touchPos, touchedKitten.transform.position);
                if (distance < 2) {
                    LastMovedKitten = touchedKitten;
                } else {
                    touchedKitten = null;
                    LastMovedKitten = null;
                }
                return;
            }

            if (touchedKitten != null && Vector3.Distance(touchPos, touchedKitten.transform.position) > 2) {
                touchedKitten = null;
            } else if (!CanMoveKitten(touchedKitten)) {
                return;
            }
            if (touchedKitten != null && LastMovedKitten != touchedKitten) {
                LastMovedKitten = touchedKitten;
                if (LastMovedKitten.team == TeamSide.Left) {
                    lastMovedKittenLeft = touchedKitten;
                    lastMovedKittenLeftPosition = LastMovedKitten.pos;
                    lastMovedKittenLeftShootAngle = LastMovedKitten.shootAngle;
                } else {
                    lastMovedKittenRight = touchedKitten;
                    lastMovedKittenRightPosition = LastMovedKitten.pos;
                    lastMovedKittenRightShootAngle = LastMovedKitten.shootAngle;
                }
            }

            if (LastMovedKitten == null) {
                return;
            }

            if (!isFirstMove) {
                Kitten[] teamKittens = LastMovedKitten.team == TeamSide.Left ? teamLeftKittens : teamRightKittens;
                ShowTeamDisabledExceptGivenCat(LastMovedKitten, teamKittens, true);
            }


            lastValidPosition = LastMovedKitten.transform.position;
            rotationOnDown = LastMovedKitten.transform.rotation;
            offsetTouch = LastMovedKitten.transform.position - touchPos;
            offsetTouch.y = 0;

            //Checks if its rotation or movement.
            if (touchedKitten != null) {
                if (touchedKitten.TranslationEnabled) {
                    touchedKitten.GetComponentInChildren<Selection>().State = SelectionState.MOVE;
                    isMoving = true;
                    SoundManager.Instance.PlaySfx("ronroneo",false);
                    voronoi.IlegalFence(false);
                    voronoi.DrawVoronoiRegion(touchedKitten.SiteCoord, touchedKitten.team);
                    voronoi.Redraw();
                    voronoi.TintFences(touchedKitten.SiteCoord, touchedKitten.team);
                }
            } else {
                float distanceToGato = Vector3.Distance(touchPos, LastMovedKitten.transform.position);
                if (distanceToGato < 8 && LastMovedKitten.RotationEnabled) {
                    LastMovedKitten.GetComponentInChildren<Selection>().State = SelectionState.ROTATE;
                    isRotating = true;
                    SoundManager.Instance.PlaySfx("ronroneo",false);
                }
            }
        }
    }
    public bool IsLegalMove(Kitten kitten, Vector3 pos) {
        if (kitten.isOverlappingSomething) {
            return false;
        }
        if ((kitten.team == TeamSide.Left ? 1 : -1) * pos.z < 0) {
            return false;
        }

        float radius = 2.3f;
        Collider[] hitColliders = Physics.OverlapSphere(pos, radius, 1 << LayerMask.NameToLayer("Border"));
        if (hitColliders != null) {
            if (hitColliders.Length > 0) {
                return false;
            }
        }
        return true;
    }

    void MouseDrag() {
        //reset kitten flag isTouchingBall
        if (Time.time - momentOfDown > 0.2f) {
            isTouchingBall = false;
        }

        if (Phase == GamePhase.Move || Phase == GamePhase.MoveRestricted || Phase == GamePhase.Ready) {
            if (LastMovedKitten == null) {
                return;
            }

            Vector3 posDrag = PointerToXZPlanePosition(GetInputTouch());
            if (isRotating) {
                if (lookAtRotation) {
                    Vector3 lookPos = posDrag;
                    lookPos.y = LastMovedKitten.transform.position.y;
                    LastMovedKitten.transform.LookAt(lookPos, Vector3.up);
                } else {
                    Vector3 posToFlatLook = (LastMovedKitten.transform.position - posDrag);
                    posToFlatLook.y = 0;
                    LastMovedKitten.transform.rotation = Quaternion.FromToRotation(offsetTouch, posToFlatLook) * rotationOnDown;
                }

            } else if (isMoving) {
                Vector3 newPos = posDrag;
                newPos.y = LastMovedKitten.transform.position.y;
                newPos = newPos + offsetTouch;

                LastMovedKitten.transform.position = newPos;
                bool invalid;
                if (IsLegalMove(LastMovedKitten, newPos)) {
                    LastMovedKitten.GetComponentInChildren<Selection>().Validate();
                    invalid = false;
                    lastValidPosition = newPos;
                } else {
                    LastMovedKitten.GetComponentInChildren<Selection>().Invalidate();
                    invalid = true;
                }
                bool isInGameField = System.Math.Abs(newPos.z) < VoronoiDiagram.MAX_ABS_Z && System.Math.Abs(newPos.x) < VoronoiDiagram.MAX_ABS_X;
                if (isInGameField) {
                    voronoi.Redraw();
                    voronoi.IlegalFence(invalid);
                    voronoi.TintFences(LastMovedKitten.SiteCoord, LastMovedKitten.team);
                    voronoi.DrawVoronoiRegion(LastMovedKitten.SiteCoord, LastMovedKitten.team);
                } else {
                    voronoi.Redraw();
                    voronoi.StopDrawingVoronoiRegion();
                }
            }
            LastMovedKitten.UpdateModelPosDir();
        }
    }
    void MouseUp() {
        if (Phase == GamePhase.SelectingForPower && LastMovedKitten != null) {
            if (ConfigManager.Instance.UsingNetworking) {
                LocalPlayer.PlayerNet.SelectKittenForPower(lastMovedKitten);
            } else {
                selectForPowerAction(LastMovedKitten);
                KickOff();
            }
            return;
        }
        if (Phase != GamePhase.SelectingForPower && isTouchingBall && !isMoving && !isRotating) {
            isTouchingBall = false;
            ball.TurnClickable(false);
            ball.TurnLight(true);
            SoundManager.Instance.PlaySfx("tocapelota", false);
            AIController.CurrentStrategy = "Human";
            KickOff();
        } else {
            if ((currentMultiplayerMode == MultiplayerGameMode.HotSeat || isFirstMove || lastScoreTeam == TeamSide.Right) && (currentGameMode != GameMode.SinglePlayer || Phase == GamePhase.Ready)) {
                ball.IsInteractive = true;
            }
            if (Phase == GamePhase.Move || Phase == GamePhase.MoveRestricted || Phase == GamePhase.Ready || Phase == GamePhase.SelectingForPower) {
                ball.TurnClickable(true);
                ball.TurnLight(true);
                isTouchingBall = false;
                if (LastMovedKitten != null) {
                    Selection selection = LastMovedKitten.GetComponentInChildren<Selection>();
                    LastMovedKitten.transform.position = lastValidPosition;
                    LastMovedKitten.UpdateModelPosDir();
                    selection.Validate();
                    selection.State = SelectionState.IDLE;
                    voronoi.Redraw();
                    voronoi.StopDrawingVoronoiRegion();
                }
            }
        }
    }

    private Vector3 PointerToXZPlanePosition(Vector2 coords) {
        return Camera.main.ScreenToWorldPoint(new Vector3(coords.x, coords.y, Camera.main.transform.position.y));
    }

    void ManageInput() {
        if (Application.isMobilePlatform) {
            if (Input.touchCount == 1) {
                switch (Input.GetTouch(0).phase) {
                    case TouchPhase.Began:
                        MouseDown();
                        break;
                    case TouchPhase.Moved:
                        MouseDrag();
                        break;
                    case TouchPhase.Ended:
                        MouseUp();
                        break;
                    default:
                        break;
                }
            } else
                Cam.HandleInput();
        } else {
            //Mouse logic
            if (Input.GetMouseButtonDown(0)) {
                MouseDown();
            } else if (Input.GetMouseButton(0) && previousMousePosition != Input.mousePosition) {
                MouseDrag();
            } else if (Input.GetMouseButtonUp(0)) {
                MouseUp();
            } else if (Input.mouseScrollDelta.y != 0) {
                Cam.Zoom(Input.mouseScrollDelta.y * 10);
            } else if (Input.GetMouseButton(1) && previousMousePosition != Input.mousePosition) {
                Vector3 mouseDelta = (Input.mousePosition - previousMousePosition);
                Cam.Pan(-mouseDelta / 50f);
            }
            previousMousePosition = Input.mousePosition;
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (ScreenManager.CurrentActive() == null && hud.PauseButtonEnable) {
                OpenPauseScreen();
            }

        }
    }
    public void SetTime(Fix64 time) {
        gameTime = time;
        hud.SetTime((float)gameTime);
    }
    void FixedUpdate() {
        if (isPlayingSimulation || isPredictingGoal) {
            gameTime += deltaTime;
            if (!isPredictingGoal) {
                if (hud != null) {
                    hud.SetTime((float)gameTime);
                }
            }
            //atraccion
            Kitten closestKitten = FindNearKitten(ball.Position);
            if (closestKitten != null) {
                closestKitten.UpdateForce();
            }
            for (int i = 0; i < poolKittens.Length; i++) {
                if (poolKittens[i] == closestKitten) {
                    poolKittens[i].OnEnterAttraction();
                } else {
                    poolKittens[i].OnExitAttraction();
                }
            }
            ball.UpdatePhysics(closestKitten);

            if (currentGameMode == GameMode.Multiplayer && currentMultiplayerMode != MultiplayerGameMode.HotSeat) {
                if (gameNet.isServer) {
                    gameNet.UpdateBall(ball);
                } else {
                    return;
                }
            }
        }
    }
    public void ShowTeamDisabledExceptGivenCat(Kitten kitten, Kitten[] team, bool isDisabled) {
        for (int i = 0; i < team.Length; i++) {
            if (team[i] != kitten) {
                team[i].ShowDisabled(isDisabled);
            }
        }
    }
    void TimeOut() {
        isFirstMove = false;
        PauseSimulation();
        StartCoroutine(ball.efectoGol(null));
        Cam.SetAerialCamera(true, SetMovePhaseOn, false, 2f);
    }
    void Update() {
        if (IsPaused) return;
        ManageInput();
    }

    public void OpenPauseScreen() {
        simulationStateBeforePausing = isPlayingSimulation;
        IsPaused = true;
        ScreenManager.Push<PauseScreen>();
        PauseSimulation();

    }

    public void ClosePauseScreen() {
        IsPaused = false;
        if (simulationStateBeforePausing) {
            ResumeSimulation();
        }
    }
    public void FreezeBall(TeamSide team) {
        simulationStateBeforePausing = true;
        PauseSimulation();
        LeftPlayer.CanKickOff = LeftPlayer.CanMove = team == TeamSide.Left;
        RightPlayer.CanKickOff = RightPlayer.CanMove = team == TeamSide.Right;
        Cam.SetAerialCamera(true, SetMovePhaseOn, false, 0.5f);
        ball.Freeze(true, true);
        SoundManager.Instance.PlaySfx("powers/powerup_ice_phase1", false);
    }
    public void PreparePowerSelection(TeamSide team, SelectForPowerFilter filter, SelectForPowerAction action) {
        selectForPowerFilter = filter;
        selectForPowerAction = action;
        LeftPlayer.CanSelectForPower = team == LeftPlayer.Team.Side;
        RightPlayer.CanSelectForPower = team == RightPlayer.Team.Side;
        SetPhase(GamePhase.SelectingForPower);
    }
    public void UnfreezeBall() {
        SetPhase(GamePhase.Simulation);
        ball.Freeze(false, true);
        SoundManager.Instance.PlaySfx("powers/powerup_ice_phase2", false);
    }
    private bool CanSelectForPower(Kitten touchedKitten) {
        if (ConfigManager.Instance.UsingNetworking) {
            if (LocalPlayer.Team.Side == TeamSide.Left && !LeftPlayer.CanSelectForPower) {
                return false;
            }
            if (LocalPlayer.Team.Side == TeamSide.Right && !RightPlayer.CanSelectForPower) {
                return false;
            }
        }
        if (!selectForPowerFilter(touchedKitten)) {
            return false;
        }
        return true;
    }
    public void TogglePause() {
        if (IsPaused) {
            ClosePauseScreen();
        } else {
            OpenPauseScreen();
        }
    }

    bool CheckEndGameCondition() {
        return (scoreLeftTeam >= maxScore || scoreRightTeam >= maxScore);
    }
    public void EndGame() {
        PauseSimulation();
        gameOver = true;
        matchStarted = false;
    }
    public void SetWinner(TeamSide winner) {
        MatchResult result = MatchResult.Tie;

        if (winner != TeamSide.None) {
            switch (currentGameMode) {
                case GameMode.SinglePlayer:
                    result = winner == TeamSide.Left ? MatchResult.Won : MatchResult.Lost;
                    break;
                case GameMode.Multiplayer:
                    if (currentMultiplayerMode == MultiplayerGameMode.HotSeat) {
                        // Between two people on one device either side's win is shown as a win.
                        result = MatchResult.Won;
                    } else {
                        result = winner == LocalPlayer.Team.Side ? MatchResult.Won : MatchResult.Lost;
                    }
                    break;
            }
        }

        switch (result) {
            case MatchResult.Tie:
                break;
            case MatchResult.Won:
                string message;
                MatchWon won = ScreenManager.Push<MatchWon>();

                message = null;
                switch (currentGameMode) {
                    case GameMode.SinglePlayer:
                        message = winner == TeamSide.Left ? "[YouWin]" : "[YouLose]";
                        break;
                    case GameMode.Multiplayer:
                        if (currentMultiplayerMode == MultiplayerGameMode.HotSeat) {
                            message = winner == TeamSide.Left ? "[Player1Wins]" : "[Player2Wins]";
                        } else {
                            message = winner == LocalPlayer.Team.Side ? "[YouWin]" : "[YouLose]";
                        }
                        break;
                }
                won.Setup(message);
                break;
            case MatchResult.Lost:
                ScreenManager.Push<MatchLost>();
                break;
        }
        StartCoroutine(DelayedDebriefingCoroutine(4f, result));
    }
    IEnumerator DelayedDebriefingCoroutine(float delay, MatchResult result) {


        switch (result) {
            case MatchResult.Tie:
                break;
            case MatchResult.Won:
                yield return new WaitForSeconds(delay - 0.5f);
                // The back key may have closed the win screen already.
                MatchWon won = ScreenManager.CurrentActive() as MatchWon;
                if (won != null) won.EndTransition();
                break;
            case MatchResult.Lost:
                yield return new WaitForSeconds(delay - 0.5f);
                MatchLost lost = (MatchLost)ScreenManager.CurrentActive();
                lost.EndTransition();
                break;
        }
        yield return new WaitForSeconds(0.5f);
        switch (currentGameMode) {
            case GameMode.SinglePlayer:
                var parameters = new Dictionary<string, string>();
                parameters.Add("mode", GameMode.SinglePlayer.ToString());
                parameters.Add("Score", scoreLeftTeam.ToString() + " - " + scoreRightTeam.ToString());
                AnalyticsManager.Instance.LogCustomEvent("Match", result.ToString(), parameters);
                ShowSinglePlayerDebriefing();
                break;
            case GameMode.Multiplayer:
                if (currentMultiplayerMode == MultiplayerGameMode.HotSeat) {
                    ShowMultiplayerHotSeatDebriefing();
                } else {
                    ShowSinglePlayerDebriefing();
                }
                break;
        }
        if (gameEndDelegate != null) {
            gameEndDelegate();
        }
    }
    void ShowMultiplayerHotSeatDebriefing() {
        Debriefing debriefing = ScreenManager.Push<Debriefing>();
        debriefing.SetupForMultiPlayer(scoreLeftTeam, scoreRightTeam, (float)gameTime);
        debriefing.ShowSocialButtons(false);
        var parameters = new Dictionary<string, string>();
        parameters.Add("mode", MultiplayerGameMode.HotSeat.ToString());
        parameters.Add("Score", scoreLeftTeam.ToString() + " - " + scoreRightTeam.ToString());
        AnalyticsManager.Instance.LogCustomEvent("Match", "Ended", parameters);
    }
    void ShowSinglePlayerDebriefing() {
        Debriefing debriefing = ScreenManager.Push<Debriefing>();
        debriefing.SetupForSinglePlayer(scoreLeftTeam, scoreRightTeam, (float)gameTime);
    }
    public void OnGoal(TeamSide goalTeam) {
        if (ConfigManager.Instance.UsingNetworking) {
            if (!gameNet.isServer) {
                return;
            }
            gameNet.OnGoal(goalTeam);
        }
        ProcessGoal(goalTeam);
    }
    public void ProcessGoal(TeamSide goalTeam) {
        if (isPredictingGoal) {
            predictionGoalTeam = goalTeam;
            ResetForPredictor();
            return;
        }
        LeftPlayer.CanSelectForPower = false;
        RightPlayer.CanSelectForPower = false;
        foreach (Power p in PowersToEndAtEndOfTurn) {
            p.End();
        }
        PowersToEndAtEndOfTurn.Clear();
        isFirstMove = false;
        Kitten[] teamKittenLoser;
        Kitten[] teamKittenWinner;
        if (goalTeam == TeamSide.Right) {
            teamKittenWinner = teamLeftKittens;
            teamKittenLoser = teamRightKittens;
            SoundManager.Instance.PlaySfx("goal_team", false);
        } else //Team left
        {
            teamKittenWinner = teamRightKittens;
            teamKittenLoser = teamLeftKittens;
            if (currentGameMode == GameMode.SinglePlayer) {
                SoundManager.Instance.PlaySfx("goal_missed", false);
            } else
                SoundManager.Instance.PlaySfx("goal_team", false);
        }
        isFirstMove = false;
        
        var parameters = new Dictionary<string, string>();
        parameters.Add("Team", goalTeam == TeamSide.Left ? TeamSide.Right.ToString() : TeamSide.Left.ToString());
        parameters.Add("GameMode", currentGameMode.ToString());
        parameters.Add("Strategy", AIController.CurrentStrategy);
        AnalyticsManager.Instance.LogCustomEvent("Goal", "Done", parameters);

        //Logica de celebracion
        //Equipo winner
        foreach (Kitten kitten in teamKittenWinner) {
            kitten.Celebrate();
        }
        //Equipo loser
        foreach (Kitten kitten in teamKittenLoser) {
            kitten.BeSad();
        }

        if (CheckEndGameCondition()) {
            EndGame();
            if (currentGameMode == GameMode.SinglePlayer) {
                UserProfile.Instance.IncrementGemsWon(UserProfile.Instance.CalculateGemsWon(scoreLeftTeam, scoreRightTeam));
            }
            var winner = scoreLeftTeam == scoreRightTeam ? TeamSide.None : (scoreLeftTeam > scoreRightTeam ? TeamSide.Left : TeamSide.Right);
            SetWinner(winner);
        }

        SoundManager.Instance.PlaySfx("gol", false);
        if (!gameOver) {
            GoalCelebration goalCelebration = ScreenManager.Push<GoalCelebration>();
            goalCelebration.SetupCelebration(goalTeam);
        }
        if (currentGameMode == GameMode.SinglePlayer) {
            aiController.StopBallSampling();
        }

        simulationStateBeforePausing = false;
        Cam.SetAerialCamera(false, null, false, 0.5f);
        if (gameOver) {
            if (currentMultiplayerMode == MultiplayerGameMode.HotSeat) {
                SoundManager.Instance.PlaySfx("music_win", false);
            } else {
                if (goalTeam == TeamSide.Right) {
                    SoundManager.Instance.PlaySfx("music_win", false);
                } else {
                    SoundManager.Instance.PlaySfx("music_lose", false);
                }
            }

        } else {
            SetPhase(GamePhase.Setup);
        }
        lastScoreTeam = goalTeam == TeamSide.Left ? TeamSide.Right : TeamSide.Left;
    }

    public void SetMovePhaseOn() {
        if (ScreenManager.CurrentActive() != null && ScreenManager.CurrentActive().GetType() == typeof(GoalCelebration)) {
            ScreenManager.Pop();
        }
        ball.IsInteractive = true;
        SetPhase(simulationStateBeforePausing ? GamePhase.MoveRestricted : GamePhase.Move);
        ball.TurnClickable(true);

        foreach (Kitten kitty in poolKittens) {
            if (kitty.gameObject.activeInHierarchy) {
                kitty.ResetAnimator();
            }
        }
        foreach (var kitten in poolKittens) {
            kitten.TranslationEnabled = true;
            kitten.RotationEnabled = true;
            kitten.UseEditionCollider(true);
        }
        if (!isFirstMove && !UserProfile.Instance.IngameTutorialDone)
        {
            if ((currentGameMode == GameMode.SinglePlayer && lastScoreTeam == TeamSide.Right)
                || (currentGameMode == GameMode.Multiplayer && currentMultiplayerMode == MultiplayerGameMode.HotSeat))
            {
                HowToPlay howToPlay = ScreenManager.Push<HowToPlay>();
                howToPlay.SetRule(HowToPlay.Rule.LOCK);
                IsPaused = true;
                howToPlay.m_OnTransitionEnd += OnHowToPlayClosed;
            }
        }
        BoardsController.ShowFront(BoardsController.BoardType.NONE);
        hud.PauseButtonEnable = true;
    }

    private void OnHowToPlayClosed(IScreen screen)
    {
        screen.m_OnTransitionEnd -= OnHowToPlayClosed;
        IsPaused =false;
    }
    
    public void OnAIMoveFinished() {
        SetPhase(GamePhase.Ready);
        hud.Thinking = false;
    }

    public void KickOff() {
        if (gameOver) {
            return;
        }
        if (currentGameMode == GameMode.Multiplayer && currentMultiplayerMode != MultiplayerGameMode.HotSeat && !gameNet.isServer) {
            gameNet.LocalPlayer.KickOff();
        } else {
            SetPhase(GamePhase.Simulation);
        }
    }
    public void OnKickOff() {
        ball.IsInteractive = false;
        Cam.SetAerialCamera(false, null, true, 0f);
        hud.PauseButtonEnable = true;
        ball.lastTouchedAIKitten = null;
        BoardsController.ShowFront(BoardsController.BoardType.RIGHT_WINNER);
        isFirstMove = false;
    }

    public void SetPlayerReady(PlayerNetwork playerNet, Vector3[] positions, Quaternion[] rotations) {
        playerNet.Ready = true;
        playerNet.Positions = positions;
        playerNet.Rotations = rotations;
        // siempre el servidor, es el que valida si los clientes estan readys
        if (gameNet.LeftPlayer.Ready && gameNet.RightPlayer.Ready) {//we have the positions of all the pieces and we can tell them to each other after synching
            gameNet.LeftPlayer.SyncTeamTransforms(gameNet.RightPlayer.Positions, gameNet.RightPlayer.Rotations);
            gameNet.RightPlayer.SyncTeamTransforms(gameNet.LeftPlayer.Positions, gameNet.LeftPlayer.Rotations);
        }
    }



    public void SetPlayerSynched(PlayerNetwork playerNet) {
        playerNet.Synched = true;

        if (gameNet.LeftPlayer.Synched && gameNet.RightPlayer.Synched) {

            if (!gameNet.isLocalPlayer) {
                SetTeamTransforms(LeftPlayer.Team.Side, gameNet.LeftPlayer.Positions, gameNet.LeftPlayer.Rotations);
                SetTeamTransforms(RightPlayer.Team.Side, gameNet.RightPlayer.Positions, gameNet.RightPlayer.Rotations);
            }

            SetPhase(GamePhase.Simulation);
        }
    }

    public void ConnectionLost() {
        if (matchStarted) {
            ConnectionLost connectionLost = null;
            if (ScreenManager.CurrentActive() == null || ScreenManager.CurrentActive().GetType() != typeof(ConnectionLost)) {
                ScreenManager.Pop();
                connectionLost = ScreenManager.Push<ConnectionLost>();
            } else
                connectionLost = ScreenManager.Get<ConnectionLost>();
            connectionLost.Set("[ConnectionLost]");
            connectionLost.EnableButton(BackToMainMenu);
            matchStarted = false;
        }
    }
}
