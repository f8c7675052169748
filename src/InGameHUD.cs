/*
 * Runs the in-match HUD. Each score and player name is written into two parallel sets of texts,
 * the normal and energy layouts exposed as NormalScores and EnergyScores. It also shows a timer,
 * wires and toggles the pause, undo and kick-off buttons, and spins two gears while the
 * CPU-thinking object is active. Awake reads the target score from ConfigManager and resets both
 * sides to zero, so ConfigManager.Instance must be ready by then.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InGameHUD : MonoBehaviour
{
    [SerializeField]
    private GameObject normalScores;
    [SerializeField]
    private GameObject energyScores;
    [SerializeField]
    private Text multiplayerTime;
    [SerializeField]
    private Text scoreLeft;
    [SerializeField]
    private Text energyScoreLeft;
    [SerializeField]
    private RectTransform leftDisc;
    [SerializeField]
    private Text leftPlayerNameNormal;
    [SerializeField]
    private Text leftPlayerNameEnergy;
    [SerializeField]
    private Text scoreRight;
    [SerializeField]
    private Text energyScoreRight;
    [SerializeField]
    private RectTransform rightDisc;
    [SerializeField]
    private Text rightPlayerNameNormal;
    [SerializeField]
    private Text rightPlayerNameEnergy;
    [SerializeField]
    private Button pauseButton;
    [SerializeField]
    private Button undoMoveButton;
    [SerializeField]
    private Button kickOffButton;
    [SerializeField]
    private GameObject cpuThinking;
    [SerializeField]
    private RectTransform leftGear;
    [SerializeField]
    private RectTransform rightGear;
    [SerializeField]
    private EnergyBar leftEnergy;
    [SerializeField]
    private EnergyBar rightEnergy;
    public Image leftFace;
    public Image rightFace;

    private GameMode gameMode;
    /// <summary>
    /// Denominator of every score label. It is read once in Awake, so later config changes are not
    /// reflected.
    /// </summary>
    private int targetScore;

    /// <summary>
    /// Write-only. The active state of the thinking object is what Update checks each frame to
    /// decide whether the gears turn.
    /// </summary>
    public bool Thinking
    {
        set { cpuThinking.SetActive(value); }
    }

    public GameMode GameMode
    {
        get { return gameMode; }
        set { gameMode = value; }
    }

    void Awake()
    {
        targetScore = ConfigManager.Instance.TargetScore;
        SetScore(0, 0);
    }

    void Start()
    {
        Thinking = false;
    }

    /// <summary>
    /// Rewrites all four labels without animation. With a target of 10, SetScore(3, 7) shows "3/10"
    /// on the left and "7/10" on the right in both layouts.
    /// </summary>
    public void SetScore(int left, int right)
    {
        scoreLeft.text = left + "/" + targetScore;
        scoreRight.text = right + "/" + targetScore;
        energyScoreLeft.text = left + "/" + targetScore;
        energyScoreRight.text = right + "/" + targetScore;
    }

    /// <summary>
    /// Unlike the two-side overload, this one also punches the changed side's disc.
    /// </summary>
    public void SetScore(TeamSide team, int score)
    {
        if (team == TeamSide.Left)
        {
            scoreLeft.text = score + "/" + targetScore;
            energyScoreLeft.text = score + "/" + targetScore;
            PunchDisc(leftDisc);
        }
        else
        {
            scoreRight.text = score + "/" + targetScore;
            energyScoreRight.text = score + "/" + targetScore;
            PunchDisc(rightDisc);
        }
    }

    public void SetTime(float t)
    {
        // Fixed two decimals, so 7.5 shows as "7.50".
        multiplayerTime.text = t.ToString("F2");
    }

    private void PunchDisc(RectTransform disc)
    {
        // The punch amount equals the disc's current scale, so the disc is pushed toward twice its
        // size for 0.2 seconds, with one vibration and full elasticity.
        disc.DOPunchScale(disc.localScale, 0.2f, 1, 1);
    }

    /// <summary>
    /// Each call adds a listener and keeps earlier ones, so calling it twice makes one click run
    /// the callback twice. The undo and kick-off setters behave the same way.
    /// </summary>
    public void SetPauseButtonCallback(UnityEngine.Events.UnityAction callback)
    {
        pauseButton.onClick.AddListener(callback);
    }

    public void SetUndoMoveButtonCallback(UnityEngine.Events.UnityAction callback)
    {
        undoMoveButton.onClick.AddListener(callback);
    }

    public void SetKickOffButtonCallback(UnityEngine.Events.UnityAction callback)
    {
        kickOffButton.onClick.AddListener(callback);
    }

    /// <summary>
    /// Shows or hides the whole undo button; PauseButtonEnable only changes interactability.
    /// </summary>
    public void IsUndoMoveButtonEnabled(bool state)
    {
        undoMoveButton.gameObject.SetActive(state);
    }

    public void IsReadyButtonEnabled(bool state)
    {
        kickOffButton.gameObject.SetActive(state);
    }

    void Update()
    {
        if (cpuThinking.activeInHierarchy)
        {
            // The left gear turns 180 degrees per second. The right gear turns the opposite way at
            // 180 / 1.5 = 120 degrees per second, scaled by frame time.
            var speed = 180;
            leftGear.Rotate(leftGear.forward, Time.deltaTime * speed);
            rightGear.Rotate(leftGear.forward, -Time.deltaTime * speed / 1.5f);
        }
    }

    public bool PauseButtonEnable
    {
        get{ return pauseButton.interactable; }
        set{ pauseButton.interactable = value; }
    }

    public EnergyBar LeftEnergy
    {
        get { return leftEnergy; }
        set { leftEnergy = value; }
    }

    public EnergyBar RightEnergy
    {
        get { return rightEnergy; }
        set { rightEnergy = value; }
    }

    public GameObject NormalScores
    {
        get { return normalScores; }
    }

    public GameObject EnergyScores
    {
        get { return energyScores; }
    }

    /// <summary>
    /// Write-only. It sets the name in both layouts so neither layout shows a stale name.
    /// </summary>
    public string LeftPlayerName
    {
        set
        {
            leftPlayerNameNormal.text = value;
            leftPlayerNameEnergy.text = value;
        }
    }

    public string RightPlayerName
    {
        set
        {
            rightPlayerNameNormal.text = value;
            rightPlayerNameEnergy.text = value;
        }
    }
}
