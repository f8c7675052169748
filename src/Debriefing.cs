/*
 * End-of-match screen. A setup method fills the score and gem texts and picks which buttons show;
 * OnEnter then slides the rocket in from the right and raises the buttons. Every exit button goes
 * through CheckDuplicateGemLogic. After a single-player win, it first offers a rewarded video that
 * doubles the gems, and it runs the chosen exit only when that popup flow ends. EndTransition sets
 * inTransition, flies the rocket off to the left, then runs the exit callback and pops the screen.
 * Awake subscribes to share success and OnDestroy unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ScreenLib;
using DG.Tweening;

public class Debriefing : AbstractScreen
{
    public Game m_GameManager;
    [SerializeField] private Text info;
    [SerializeField] private Image gemsPanel;
    [SerializeField] private Text gemsInfo;
    public Animator[] m_turbines;
    public RectTransform Lights;
    public RectTransform rocket;
    public RectTransform buttons;

    /// <summary>
    /// Rest positions are captured in Awake; OnEnter restores them before offsetting, so repeated
    /// entries don't drift.
    /// </summary>
    private Vector2 rocketStartPosition;
    private Vector2 buttonsStartPosition;

	/// <summary>
	/// Reference resolution of the parent CanvasScaler; its width is the distance the rocket
	/// travels off-screen.
	/// </summary>
	private Vector2 canvasRes;

    /// <summary>
    /// Gems earned by the last single-player setup; it also decides GameWon and the doubled amount.
    /// </summary>
    private int gemsWon;
    private Action _currentCallback;
    /// <summary>
    /// EndTransition sets this and OnEnter clears it; while it is set, CheckDuplicateGemLogic
    /// ignores further exit clicks.
    /// </summary>
    private bool inTransition;

    public void SetupForMultiPlayer(int scoreLeft, int scoreRight, float time)
    {
        SoundManager.Instance.PlaySfx("cohete");
        SetMode(GameMode.Multiplayer);
        SetInfo(scoreLeft + " - " + scoreRight);
        SetGemsInfo(string.Empty);
        ShowNextButton(false);
    }

    /// <summary>
    /// A left score above the right counts as a win (Next and share buttons) and a lower one as a
    /// loss (Replay); on a tie none of those buttons is turned on here. Gems are computed from the
    /// scores and shown as "+ earned = total".
    /// </summary>
    public void SetupForSinglePlayer(int scoreLeft, int scoreRight, float time)
    {
        SoundManager.Instance.PlaySfx("cohete");
        SetMode(GameMode.SinglePlayer);
        SetInfo(scoreLeft + " - " + scoreRight);
        ShowPlayAgainButton(scoreLeft < scoreRight);
        ShowNextButton(scoreLeft > scoreRight);
        ShowSocialButtons(scoreLeft > scoreRight);
        gemsWon = UserProfile.Instance.CalculateGemsWon(scoreLeft, scoreRight);
        SetGemsInfo("+ " + gemsWon + " = " + UserProfile.Instance.GetGemsWon());

        //---CHARTBOOST
        if (!GameWon)
        {
            // The lose ad depends on GameWon, that is gemsWon > 0, not on the score comparison
            // above.
            DebugUtils.Log("----Trying to show lose ad");
            ChartboostHandler.ShowAd(ChartboostHandler.CosmicKittens_AfterLoseMatch);
        }
    }

    private bool GameWon
    {
        get { return gemsWon > 0; }
    }

    protected override void Awake()
    {
        base.Awake();
        rocketStartPosition = rocket.anchoredPosition;
        buttonsStartPosition = buttons.anchoredPosition;
        canvasRes = transform.parent.GetComponent<CanvasScaler>().referenceResolution;
        SocialUtils.Instance.m_OnShareSucceed += OnSharedSucceed;
    }

    private void OnDestroy()
    {
        SocialUtils.Instance.m_OnShareSucceed -= OnSharedSucceed;
    }

    public void SetMode(GameMode gMode)
    {
        ShowNextButton(false);
    }

    public void SetInfo(string text)
    {
        info.text = text;
    }

    public void SetGemsInfo(string text)
    {
        // An empty string hides the whole gem panel, which the multiplayer setup relies on.
        gemsPanel.gameObject.SetActive(text != string.Empty);
        gemsInfo.text = text;
    }

    public void ShowPlayAgainButton(bool show)
    {
        m_Buttons["Replay"].gameObject.SetActive(show);
    }

    public void ShowNextButton(bool show)
    {
        m_Buttons["Next"].gameObject.SetActive(show);
    }

    public void ShowSocialButtons(bool show)
    {
        m_Buttons["Facebook"].gameObject.SetActive(show);
        m_Buttons["Twitter"].gameObject.SetActive(show);
    }

    public override void OnEnter()
    {
        inTransition = false;
		Image lightsImage = Lights.GetComponent<Image>();
        lightsImage.SetAlpha(0.0f);

        // Reset to the rest positions first, then read them back as tween targets, so each entry
        // animates to the same place.
        rocket.anchoredPosition = rocketStartPosition;
        buttons.anchoredPosition = buttonsStartPosition;

        Vector2 rocketFinalPos = rocket.anchoredPosition;
        Vector2 buttonsFinalPos = buttons.anchoredPosition;

        // Example: with a reference width of 1080 and the rocket at rest x 0, the rocket starts at
        // x 1080 and the buttons at y 0, then both tween back to rest.
        buttons.anchoredPosition = new Vector2(buttons.anchoredPosition.x, 0);
        rocket.anchoredPosition =
            new Vector2(rocket.anchoredPosition.x + canvasRes.x, rocket.anchoredPosition.y);

        float rocketTime = 0.5f;          
		// The turbines switch off once the rocket arrives; the buttons and lights wait out the
		// same 0.5 s delay, so they start when it stops.
		rocket.DOAnchorPos(rocketFinalPos, rocketTime).OnComplete(() => {
            foreach (Animator a in m_turbines)
                a.SetBool("IsOn", false);
        });
        buttons.DOAnchorPos(buttonsFinalPos, 0.75f).SetEase(Ease.OutCirc).SetDelay(rocketTime);

        lightsImage.DOFade(1.0f, 0.25f).SetDelay(rocketTime);

    }

    public override void OnExit()
    {
    }

	private void EndTransition(UnityEngine.Events.UnityAction callback)
	{
        // Raised before any tween, so CheckDuplicateGemLogic drops clicks during the 1.25 s exit.
        inTransition = true;
        Image lightsImage = Lights.GetComponent<Image>();
        lightsImage.SetAlpha(1.0f);

        // The target is one canvas width left of the current spot, mirroring the entry offset.
        Vector2 rocketFinalPos =
            new Vector2(rocket.anchoredPosition.x - canvasRes.x, rocket.anchoredPosition.y);

        Vector2 buttonsFinalPos =
            new Vector2(buttons.anchoredPosition.x, 0);

        float time = 0.75f;
        buttons.DOAnchorPos(buttonsFinalPos, time);
            foreach (Animator a in m_turbines)
                a.SetBool("IsOn", true);

        lightsImage.DOFade(0.0f, 0.25f);
        // The rocket leaves only after the 0.75 s button drop. The callback runs before
        // ScreenManager.Pop, so it acts while this screen is still on the stack.
        rocket.DOAnchorPos(rocketFinalPos, 0.5f).SetEase(Ease.InCirc).SetDelay(time).OnComplete(() => {
            callback();
            ScreenManager.Pop();
        });
    }

    private void ShowChartboostRewardPopUp(System.Action callback)
    {
        // Kept so that either the No button or a successful reward can later resume the chosen
        // exit.
        _currentCallback = callback;
        DebugUtils.Log("----Trying to show win pop up x2 gems");
        GenericPopUp popUp = ScreenManager.Push<GenericPopUp>();
        // Yes starts the rewarded video; No runs the stored exit directly.
        popUp.SetPopUp(PopUpYesCallback, _currentCallback, "[Gemsx2Video]", new object[] { gemsWon });
    }

    private void PopUpYesCallback()
    {
        DebugUtils.Log("----Showing videp x2 gems");
        ChartboostHandler.ShowRewardedVideo(ChartboostHandler.CosmicKittens_AfterWinMatch, x2RewardVideo, RewardVideoFail);
    }

    /// <summary>
    /// Shows an OK-only notice with no callback, so the player stays here and must pick an exit
    /// again.
    /// </summary>
    private void RewardVideoFail()
    {
        var popUp = ScreenManager.Push<GenericPopUp>();
        popUp.SetPopUp(null, "[NoVideoAvailable]");
    }

    private void x2RewardVideo(int resultCode)
    {
        //0 no reward
        //1 reward available
        //-1 no video

        if (resultCode == 0)
        {
            // No reward: nothing is shown and the stored exit does not run, so the player remains
            // on this screen.
            return;
        }
        else if (resultCode == -1)
        {
            var popUp = ScreenManager.Push<GenericPopUp>();
            popUp.SetPopUp(null, "[NoVideoAvailable]");
            return;
        }

        // Any result other than 0 and -1 lands here. gemsWon is added a second time, so the shown
        // gain doubles; for example, 5 earned becomes "+ 10 = total".
        DebugUtils.Log("Incrementing : " + gemsWon + " Gems!");
        UserProfile.Instance.IncrementGemsWon(gemsWon);
        SetGemsInfo("+ " + 2 * gemsWon + " = " + UserProfile.Instance.GetGemsWon());
        GenericPopUp duplicatedgemsPopUp = ScreenManager.Push<GenericPopUp>();
        // OK on this notice runs the exit chosen before the video.
        duplicatedgemsPopUp.SetPopUp(_currentCallback, "[GemsDuplicated]", new object[] { gemsWon });
    }

    public void OnHomeClicked()
    {
        CheckDuplicateGemLogic(Home);
    }

    private void Home()
    {
        // Without a game manager the exit does nothing and inTransition stays false.
        if (m_GameManager != null)
            EndTransition(m_GameManager.BackToMainMenu);
    }

    public void OnPlayAgainClicked()
    {
        CheckDuplicateGemLogic(PlayAgain);
    }

    private void PlayAgain()
    {
        if (m_GameManager != null)
        {
            EndTransition(m_GameManager.PlayAgain);
            AnalyticsManager.Instance.LogCustomEvent("Debriefing", "PlayAgain");
        }
    }

    public void OnNextClicked()
    {
        CheckDuplicateGemLogic(NextClicked);
    }

    private void CheckDuplicateGemLogic(System.Action callback)
    {
        // Once an exit has started, further exits are ignored, so it runs and pops only once.
        if (inTransition) return;

        //If we are in SinglePlayer and won the game
        if (ConfigManager.Instance.CurrentGameMode == GameMode.SinglePlayer && GameWon)
        {
            ShowChartboostRewardPopUp(callback);
        }
        else
        {
            callback();
        }
    }

    private void NextClicked()
    {
        if (m_GameManager != null)
        {
            EndTransition(m_GameManager.PlayNew);
            AnalyticsManager.Instance.LogCustomEvent("Debriefing", "Next");
        }
    }

    public void OnFacebookClicked()
    {
        DebugUtils.Log("Share to Facebook");
        SocialUtils.ShareMatchWon(m_GameManager.scoreLeftTeam, m_GameManager.scoreRightTeam);
        AnalyticsManager.Instance.LogCustomEvent("Debriefing", "FBSharedMatchWon");
    }

    public void OnTwitterClicked()
    {
        DebugUtils.Log("Share in Twitter");
        SocialUtils.TwittMatchWon(m_GameManager.scoreLeftTeam, m_GameManager.scoreRightTeam);
        AnalyticsManager.Instance.LogCustomEvent("Debriefing", "TwitterSharedMatchWon");
    }

    private void OnSharedSucceed()
    {
        DebugUtils.Log("OnShareSucceed()");

        if (!UserProfile.Instance.SharedSomething)
            UserProfile.Instance.SharedSomething = true;
    }

    public override void OnBackPressed()
    {
        // Back follows the Home path, including the gem-doubling offer after a win.
        OnHomeClicked();
    }

    private void Update()
    {
        // Spins the lights at 40 degrees per second, clockwise on screen, independent of frame
        // rate.
        Lights.Rotate(Vector3.forward, -Time.deltaTime * 40.0f, Space.Self);
    }
}
