/*
 * Keeps match settings in a lazily created singleton that persists across scene loads. The first
 * access to Instance builds a GameObject, adds this component, sets single-player mode and marks
 * the object DontDestroyOnLoad. Later accesses return the same object. Other code reads and writes
 * the game modes, target score, kitten count, skins and field through plain properties. KittenPos
 * pairs a position with a rotation angle and prints both values.
 */
using UnityEngine;

struct KittenPos
{
    public Vector3 position;
    public float rotation;

    public override string ToString()
    {
        return position + ", " + rotation;
    }
}

public class ConfigManager : MonoBehaviour
{
    /// <summary>
    /// These defaults also seed the backing fields.
    /// </summary>
    public static readonly int DefaultTargetScore = 5;
    public static readonly int DefaultKittensAmount = 4;
    
    private int m_TargetScore = DefaultTargetScore;
	private int m_KittensAmount = DefaultKittensAmount;

	private static ConfigManager m_Instance;

    public static ConfigManager Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed object as null, so a destroyed
            // instance is built again on the next access.
            if (m_Instance == null)
            {
                GameObject go = new GameObject("ConfigManager");
                m_Instance = go.AddComponent<ConfigManager>();
                
                m_Instance.Initialize();
                
                DontDestroyOnLoad(go);
            }

            return m_Instance;
        }
    }

    private GameMode m_GameMode;
    public GameMode CurrentGameMode
    {
        get { return m_GameMode; }
        set { m_GameMode = value; }
    }

    private MultiplayerGameMode m_MPGameMode;
    public MultiplayerGameMode CurrentMultiplayerGameMode
    {
        get { return m_MPGameMode; }
        set { m_MPGameMode = value; }
    }

    private LANGameMode m_LanGameMode;
    public LANGameMode CurrentLANGameMode
    {
        get { return m_LanGameMode; }
        set { m_LanGameMode = value; }
    }

	public bool UsingNetworking
	{
		get 
		{
			// True only for multiplayer modes other than hot seat. For example, Multiplayer with
			// HotSeat gives false.
			return (m_GameMode == GameMode.Multiplayer) && !(m_MPGameMode == MultiplayerGameMode.HotSeat);
		}
	}

    public int TargetScore
    {
        get { return m_TargetScore; }
        set { m_TargetScore = value; }
    }

	public int KittensAmount
	{
		get { return m_KittensAmount;}
		set { m_KittensAmount = value; }

	}

    private int m_LastLevelPage;
    public int LastLevelPage
    {
        get { return m_LastLevelPage; }
        set { m_LastLevelPage = value; }
    }

    private SkinInfo m_LeftTeamSkin;
    public SkinInfo LeftTeamSkin
    {
        get { return m_LeftTeamSkin; }
        set { m_LeftTeamSkin = value; }
    }

    private SkinInfo m_RightTeamSkin;
    public SkinInfo RightTeamSkin
    {
        get { return m_RightTeamSkin; }
        set { m_RightTeamSkin = value; }
    }

    private string m_field;
    public string Field
    {
    	get {return m_field;}
    	set {m_field = value;}
    }

    private void Initialize()
    {
        // Only the game mode is set here; the other fields keep their initializers or type
        // defaults.
        CurrentGameMode = GameMode.SinglePlayer;
    }
}
