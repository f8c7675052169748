/*
 * Runs the main menu screen: entry resets the mode choices in ConfigManager, hides the mode
 * panels, starts the menu music and authenticates the local social user, and only that
 * authentication callback starts the intro animation. Three button panels (game mode, multiplayer,
 * LAN) hand over to each other: the outgoing one slides to minus its own height and is
 * deactivated, while the incoming one is parked there and tweens back to its position stored in
 * Awake after 0.3 s. Click handlers write the chosen mode into ConfigManager before pushing a
 * screen or loading a scene, and an unfinished tutorial shows HowToPlay first.
 */
using UnityEngine;
using ScreenLib;
using DG.Tweening;
using UnityEngine.UI;

public class MainMenu : AbstractScreen {
	/// <summary>
	/// Seconds that every intro tween and the first fade step wait, counted from the authentication
	/// callback.
	/// </summary>
	private const float INTRO_DELAY = 0.75f;

	[SerializeField] private RectTransform playButton;
	[SerializeField] private RectTransform gameModeButtons;
	[SerializeField] private RectTransform mpModeButtons;
	[SerializeField] private RectTransform lanModeButtons;
    [Space]
    [SerializeField] private RectTransform fbButton;
	[SerializeField] private RectTransform optionsButton;
	[SerializeField] private RectTransform shopButton;
	[SerializeField] private RectTransform titleLogo;
	[SerializeField] private Image leftKitten;
	[SerializeField] private Image rightKitten;
	[SerializeField] public Image introFade;
	[SerializeField] private RectTransform logo;

	/// <summary>
	/// Captured in Awake before any tween moves the panels; each Show method tweens its panel back
	/// to these, so repeated slides never drift.
	/// </summary>
	private Vector2 modeButtonsOrigPos;
	private Vector2 mpModeButtonsOrigPos;
	private Vector2 lanModeButtonsOrigPos;

	protected override void Awake() {
		base.Awake();
		
		modeButtonsOrigPos = gameModeButtons.anchoredPosition;
		mpModeButtonsOrigPos = mpModeButtons.anchoredPosition;
		lanModeButtonsOrigPos = lanModeButtons.anchoredPosition;
	}
	
	public override void OnEnter() {
		// Reset config params.
		ConfigManager.Instance.LastLevelPage = 0;
		ConfigManager.Instance.Field = null;
		ConfigManager.Instance.CurrentGameMode = GameMode.SinglePlayer;
		ConfigManager.Instance.CurrentMultiplayerGameMode = MultiplayerGameMode.None;
		ConfigManager.Instance.CurrentLANGameMode = LANGameMode.Host;

        // The game mode panel is only deactivated, while the other two slide out over 0.3 s and
        // deactivate when their tweens end.
        HideModeButtons();
        HideMPModes();
        HideLANModes();

		SoundManager.Instance.LoadVolumePrefs();
		SoundManager.Instance.PlayMusic("music_menu", true);

		// The intro animation starts only from OnSocialAuthentication, so menu elements stay at
		// their scene positions until authentication reports its result.
		GooglePlayGames.PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(OnSocialAuthentication);
    }

	void OnSocialAuthentication(bool success) {
		DebugUtils.Log("Auth: " + success);

		// First, cache object references.
		var leftKittenTransform = leftKitten.transform as RectTransform;
		var rightKittenTransform = rightKitten.transform as RectTransform;

		// Cache the reference size of the World.
		var worldSize = transform.parent.GetComponent<CanvasScaler>().referenceResolution;

		// Cache original positions.
		var leftKittenPos = leftKittenTransform.anchoredPosition;
		var rightKittenPos = rightKittenTransform.anchoredPosition;
		var playButtonPos = playButton.anchoredPosition;
		var fbButtonPos = fbButton.anchoredPosition;
		var optionsButtonPos = optionsButton.anchoredPosition;
		var shopButtonPos = shopButton.anchoredPosition;

		// Then, setup initial (hidden) positions.
		leftKittenTransform.anchoredPosition = new Vector2(-worldSize.x - Mathf.Abs(leftKittenPos.x), leftKittenPos.y);
		rightKittenTransform.anchoredPosition = new Vector2(worldSize.x + Mathf.Abs(rightKittenPos.x), rightKittenPos.y);
		playButton.anchoredPosition = new Vector2(playButtonPos.x, -playButtonPos.y);
		fbButton.anchoredPosition = new Vector2(fbButtonPos.x, worldSize.y + fbButtonPos.y);
		optionsButton.anchoredPosition = new Vector2(optionsButtonPos.x, worldSize.y + optionsButtonPos.y);
		shopButton.anchoredPosition = new Vector2(shopButtonPos.x, worldSize.y + shopButtonPos.y);

		// Then setup tweens.
		leftKittenTransform.DOAnchorPos(leftKittenPos, 0.5f).SetEase(Ease.OutCirc).SetDelay(INTRO_DELAY);
		rightKittenTransform.DOAnchorPos(rightKittenPos, 0.5f).SetEase(Ease.OutCirc).SetDelay(INTRO_DELAY);
		playButton.DOAnchorPos(playButtonPos, 0.5f).SetEase(Ease.OutCirc).SetDelay(INTRO_DELAY);
		fbButton.DOAnchorPos(fbButtonPos, 0.5f).SetEase(Ease.OutCirc).SetDelay(INTRO_DELAY);
		optionsButton.DOAnchorPos(optionsButtonPos, 0.5f).SetEase(Ease.OutCirc).SetDelay(INTRO_DELAY);
		shopButton.DOAnchorPos(shopButtonPos, 0.5f).SetEase(Ease.OutCirc).SetDelay(INTRO_DELAY);

        introFade.gameObject.SetActive(true);
        // Then fade the whole thing in.
        var fadeSequence = DOTween.Sequence();
        // The overlay ramps to opaque between 0.75 s and 0.9 s, back to clear by 1.05 s, and
        // OnFadeCompleted then deactivates it.
        fadeSequence.Append(introFade.DOFade(1f, 0.15f).SetDelay(INTRO_DELAY));
        fadeSequence.Append(introFade.DOFade(0f, 0.15f));
        fadeSequence.OnComplete(OnFadeCompleted);

		// Finally, scale title.
		titleLogo.DOScale(1.1f, 2.5f).SetLoops(-1, LoopType.Yoyo).SetDelay(1f);
	}

    void OnFadeCompleted()
    {
        introFade.gameObject.SetActive(false);
    }

	public override void OnBackPressed() {
		// Back on the menu opens the Exit screen on top instead of popping.
		ScreenManager.Push<Exit>();
	}

	public void OnSinglePlayerClick() {
		ConfigManager.Instance.CurrentGameMode = GameMode.SinglePlayer;

		// CurrentGameMode is set before the branch because OnHowToPlayCLosed reads it to choose
		// between the single player and multiplayer paths.
		if (UserProfile.Instance.TutorialDone) {
			GoToSinglePlayer();
		} else {
			var howToPlay = ScreenManager.Push<HowToPlay>();

			howToPlay.SetRule(HowToPlay.Rule.MOVE);
			howToPlay.MaxRule = HowToPlay.Rule.UNLOCK_SKINS;
			howToPlay.m_OnTransitionEnd += OnHowToPlayCLosed;
		}
	}

	public void OnMultiPlayerClick() {
		ConfigManager.Instance.CurrentGameMode = GameMode.Multiplayer;

		if (UserProfile.Instance.TutorialDone) {
			ShowMPModes();
        }
		else {
			var howToPlay = ScreenManager.Push<HowToPlay>();

			howToPlay.SetRule(HowToPlay.Rule.MOVE);
			howToPlay.MaxRule = HowToPlay.Rule.UNLOCK_SKINS;
			howToPlay.m_OnTransitionEnd += OnHowToPlayCLosed;
		}
	}

	void GoToSinglePlayer() {
		var matchSetting = ScreenManager.Push<MatchSettings>();
		matchSetting.Mode = ConfigManager.Instance.CurrentGameMode;;
	}

	void ShowMPModes() {
		// Show our shit.
		mpModeButtons.gameObject.SetActive(true);

		// Animate out MAIN, delaying a bit.
		float displacementTime = 0.3f;
		Vector2 targetPos = mpModeButtonsOrigPos;

		// Animate in mode buttons.
		float startPos = targetPos.y;
		// The panel is parked at minus its height (300 gives y -300) and returns after a 0.3 s
		// delay, which is as long as the game mode panel's slide-out.
		targetPos.y = -mpModeButtons.sizeDelta.y;
		mpModeButtons.anchoredPosition = targetPos;
		targetPos.y = startPos;

		mpModeButtons.DOAnchorPos(mpModeButtonsOrigPos, displacementTime).SetDelay(displacementTime);
		targetPos = gameModeButtons.anchoredPosition;
		targetPos.y = -gameModeButtons.sizeDelta.y;
		gameModeButtons.DOAnchorPos(targetPos, displacementTime).OnComplete(() => {
			gameModeButtons.gameObject.SetActive(false);
		});
	}

	void HideMPModes() {
		// Animate out MAIN, delaying a bit.
		float displacementTime = 0.3f;
		Vector2 targetPos = mpModeButtons.anchoredPosition;
		// Slides from wherever the panel is, so it works even mid-tween.
		targetPos.y = -mpModeButtons.sizeDelta.y;
		mpModeButtons.DOAnchorPos(targetPos, displacementTime).OnComplete(() => {
			mpModeButtons.gameObject.SetActive(false);
		});
	}

	void ShowLANModes() {
		// Show our shit.
		lanModeButtons.gameObject.SetActive(true);

		// Animate out MAIN, delaying a bit.
		float displacementTime = 0.3f;
		// Same hand-over as ShowMPModes, with the LAN panel coming in while the multiplayer panel
		// leaves.
		Vector2 targetPos = lanModeButtonsOrigPos;
		targetPos.y = -lanModeButtons.sizeDelta.y;

		// Animate in mode buttons.
		lanModeButtons.anchoredPosition = targetPos;

		lanModeButtons.DOAnchorPos(lanModeButtonsOrigPos, displacementTime).SetDelay(displacementTime);
		targetPos = mpModeButtons.anchoredPosition;
		targetPos.y = -mpModeButtons.sizeDelta.y;

		mpModeButtons.DOAnchorPos(targetPos, displacementTime).OnComplete(() => {
			mpModeButtons.gameObject.SetActive(false);
		});
	}

	// Callback from GameMode.HotSeat population.
	// Start a multiplayer game, right here and now.
	public void OnHotSeatClicked() {
		GoToHotseat();
	}

	private void GoToHotseat() {
		// Whoa cowboy, that was a lot. Hide this shit and onto the next screen.
		HideMPModes();
		ShowModeButtons();

		ConfigManager.Instance.CurrentMultiplayerGameMode = MultiplayerGameMode.HotSeat;
		MatchSettings matchSetting = ScreenManager.Push<MatchSettings>();
		matchSetting.Mode = ConfigManager.Instance.CurrentGameMode;
	}

	public void OnLANClicked() {
		// Target score and kitten count go back to their defaults for LAN and online play; the
		// hot-seat path does not reset them here.
		ConfigManager.Instance.TargetScore = ConfigManager.DefaultTargetScore;
		ConfigManager.Instance.KittensAmount = ConfigManager.DefaultKittensAmount;

		// Whoa cowboy, that was a lot. Hide this shit and onto the next screen.
		HideMPModes();
		ShowLANModes();
	}

	public void OnLanHomeClicked() {
		HideLANModes();
		ShowModeButtons();
	}

	public void OnHostClicked() {
		// Host and client differ only in CurrentLANGameMode, written before the game scene loads.
		ConfigManager.Instance.CurrentMultiplayerGameMode = MultiplayerGameMode.LAN;
		ConfigManager.Instance.CurrentLANGameMode = LANGameMode.Host;

		GoToMultiPlayer();
	}

	public void OnClientClicked() {
		ConfigManager.Instance.CurrentMultiplayerGameMode = MultiplayerGameMode.LAN;
		ConfigManager.Instance.CurrentLANGameMode = LANGameMode.Client;

		GoToMultiPlayer();
	}

	public void OnOnlineClicked() {
		ConfigManager.Instance.TargetScore = ConfigManager.DefaultTargetScore;
		ConfigManager.Instance.KittensAmount = ConfigManager.DefaultKittensAmount;

		ConfigManager.Instance.CurrentMultiplayerGameMode = MultiplayerGameMode.Online;

		GoToMultiPlayer();
	}

	public void OnShopClicked() {
        SceneLoader.Load("Shop", false);
	}

    void GoToMultiPlayer()
    {
        // Load game.
        SceneLoader.Load("game", false);
    }

	void OnHowToPlayCLosed(IScreen screen) {
		// Unsubscribes first, since each tutorial click adds a subscription; without this the
		// handler would run again on the screen's later transitions.
		screen.m_OnTransitionEnd -= OnHowToPlayCLosed;

		if (ConfigManager.Instance.CurrentGameMode == GameMode.SinglePlayer) {
			GoToSinglePlayer();
		} else {
			ShowMPModes();
		}
	}

    public void OnFBClick()
    {
        SocialUtils.Login();
    }

    public void OnOptionsClick()
    {
        ScreenManager.Push<Options>();
    }

	public void CheckTutorial() {
		ShowModeButtons();
	}

	public void ShowModeButtons() {
		// Animate out MAIN, delaying a bit.
		float displacementTime = 0.3f;
		// The play button slides down by its height and the logo rises by twice its height (height
		// 200 moves it up 400), both deactivated at the end; the mode panel waits 0.3 s to come in
		// after them.
		Vector2 targetPos = playButton.anchoredPosition;
		targetPos.y = -playButton.sizeDelta.y;
		playButton.DOAnchorPos(targetPos, displacementTime).OnComplete(() => {
			playButton.gameObject.SetActive(false);
		});
		
		targetPos = logo.anchoredPosition;
		targetPos.y += 2 * logo.sizeDelta.y;
		logo.DOAnchorPos(targetPos, displacementTime).OnComplete(() => {
			logo.gameObject.SetActive(false);
		});

		// Show our shit.
		gameModeButtons.gameObject.SetActive(true);
		
		// Animate in mode buttons.
		targetPos = modeButtonsOrigPos;
		targetPos.y = -gameModeButtons.sizeDelta.y;
		gameModeButtons.anchoredPosition = targetPos;

		gameModeButtons.DOAnchorPos(modeButtonsOrigPos, displacementTime).SetDelay(displacementTime);
	}

	void HideModeButtons() {
		// Deactivated at once without a tween, unlike the other two panels.
		gameModeButtons.gameObject.SetActive(false);
	}

	// MULTIPLAYER
	void HideLANModes() {
		// Animate out MAIN, delaying a bit.
		float displacementTime = 0.3f;
		Vector2 targetPos = lanModeButtons.anchoredPosition;
		targetPos.y = -lanModeButtons.sizeDelta.y;
		lanModeButtons.DOAnchorPos(targetPos, displacementTime).OnComplete(() => {
			lanModeButtons.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Returns from the multiplayer panel to the game mode panel with the same slide hand-over.
	/// </summary>
	public void FromMPToMode() {
		HideMPModes();
		ShowModeButtons();
	}
}
