/*
 * Runs the pre-match setup screen. It has an optional settings step for target score and kitten
 * count, then a skin pick for the left side, then a skin pick for the right side, which a CPU
 * coroutine makes in single player. OnNextClicked walks step through SETTINGS, PLAYER1TURN and
 * PLAYER2TURN, and the last stage hands the choices to ConfigManager and loads the game scene. Two
 * scroll-rect grids, normal and power, share one selection box and info button, and ShowTab swaps
 * them by tweening both anchored positions. The Mode setter has to run after OnEnter, because
 * OnEnter resets the step and turn and parks the grid below the view.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using ScreenLib;
using SmartLocalization;
using SmartLocalization.Editor;

public class MatchSettings : AbstractScreen
{
    /// <summary>
    /// Stages walked in order by OnNextClicked: the settings panel, the left side's skin pick, then
    /// the right side's pick, after which the next call starts the match.
    /// </summary>
    private enum SettingsStep
    {
        SETTINGS,
        PLAYER1TURN,
        PLAYER2TURN
    }
    
    #region Serialized fields //-------------------------------------------//

    [SerializeField]
    private RectTransform settings;

    [SerializeField]
    private ScrollRect normalKittensScrollRect;

    [SerializeField]
    private ScrollRect powerKittensScrollRect;

    [SerializeField]
    private RectTransform normalTab;

    [SerializeField]
    private RectTransform powerTab;

    [SerializeField]
    private KittenThumbnail selected;

    [SerializeField]
    private Button infoButton;

    [SerializeField]
    private KittenInfoPanel infoPanel;

    [SerializeField]
    private LocalizedText youLabel;

    [SerializeField]
    private LocalizedText cpuLabel;

    [SerializeField]
    private RectTransform settingsButtons;

    [SerializeField]
    private RectTransform skinButtons;

    [SerializeField]
    private Button checkSkin;

    [SerializeField]
    private Button playButton;

    [SerializeField]
    private Text infoText;

    [SerializeField]
    private Setting targetScore;

    [SerializeField]
    private Setting kittensAmount;

    [SerializeField]
    private KittenSelected leftKitten;

    [SerializeField]
    private KittenSelected rightKitten;

    [SerializeField]
    private GameObject[] backgroundPlanets;

    [SerializeField]
    private GameObject[] backgroundRays;



    // Debug 
    [SerializeField]
    private GameObject leftKittenPreview;

    [SerializeField]
    private GameObject rightKittenPreview;

    [SerializeField]
    private Text gemsCount;

    #endregion

    #region Private properties //------------------------------------------//

    /// <summary>
    /// Grid currently shown, normal or power. CPU picks, default selection, EnableSelection and the
    /// scroll tweens all act on this one.
    /// </summary>
    private ScrollRect currentScrollRect;
    /// <summary>
    /// Layout positions of both grids, captured in Awake. ShowTab and OnExit move the grids back to
    /// these.
    /// </summary>
    private Vector2 normalScrollRectStartPosition;
    private Vector2 powerScrollRectStartPosition;

    /// <summary>
    /// Current stage. OnEnter resets it to SETTINGS, and the single player branch of Mode moves it
    /// straight to PLAYER1TURN.
    /// </summary>
    private SettingsStep step;
    /// <summary>
    /// Side whose preview receives the next skin pick. It also decides whether the check button or
    /// the play button is shown.
    /// </summary>
    private TeamSide turn;
    /// <summary>
    /// Thumbnail under the selection box. It is kept so scrolling can move the box along with it
    /// and a purchase can refresh it.
    /// </summary>
    private KittenThumbnail clickedThumbnail;
    #endregion

    #region Cached components //-------------------------------------------//

    private RectTransform currentScrollRectRT;
	private RectTransform normalScrollRectRT;
    private RectTransform powerScrollRectRT;
    private RectTransform infoButtonRT;
    private CanvasGroup skinButtonsGroup;

    /// <summary>
    /// Handle of the running info-text coroutine. While it is non-null, further taps on empty slots
    /// are ignored; the coroutine clears it when it ends.
    /// </summary>
    private Coroutine showInfoTextCoroutine;
    private Vector2 infoTextStartPosition;
    /// <summary>
    /// Set by LockTab. While it is true, ShowTab and OnSwipe do nothing, which keeps the right side
    /// on the left pick's tab category.
    /// </summary>
    private bool tabLocked;
    #endregion

    #region Properties //--------------------------------------------------//
    private GameMode mode;
    public GameMode Mode
    {
        get 
        { 
            return mode; 
        }
        set
        {
            // Mode is stored only after the switch, so the Mode getter still returns the previous
            // value while these branches run. Multiplayer opens on the settings panel. Single
            // player resets score and kitten count to the defaults, removes the panel without
            // animation and brings the grid in at once.
            switch(value)
            {
                case GameMode.Multiplayer :
                    step = SettingsStep.SETTINGS;
                    youLabel.ChangeKey("[Player1]");
                    cpuLabel.ChangeKey("[Player2]");
                    leftKitten.Setup(UserProfile.Instance.GetSkinInfo("Blue"), false);
                    rightKitten.Setup(UserProfile.Instance.GetSkinInfo("Blue"), false);
                    ShowSettings();
                    break;
                case GameMode.SinglePlayer :
                    step = SettingsStep.PLAYER1TURN;
                    targetScore.Value = ConfigManager.DefaultTargetScore;
                    kittensAmount.Value = ConfigManager.DefaultKittensAmount;
                    youLabel.ChangeKey("[You]");
                    cpuLabel.ChangeKey("[CPU]");
                    leftKitten.Setup(UserProfile.Instance.GetSkinInfo("Blue"), false);
                    rightKitten.Setup(UserProfile.Instance.GetSkinInfo("Blue"), false);
                    HideSettings(false);
                    ShowGrid(0.0f);
                    break;
			default:
				break;
            }
            mode = value;
        }
    }
    #endregion

    #region Monobehaviour callbacks //-------------------------------------//
    protected override void Awake()
    {
        base.Awake();

        // Defaults are set here and again in the single player branch of Mode, so the single
        // player path, which skips the settings step, uses them.
        targetScore.Value = ConfigManager.DefaultTargetScore;
        kittensAmount.Value = ConfigManager.DefaultKittensAmount;

        currentScrollRect = normalKittensScrollRect;
        currentScrollRectRT = currentScrollRect.GetComponent<RectTransform>();
        normalScrollRectRT = normalKittensScrollRect.GetComponent<RectTransform>();
        powerScrollRectRT = powerKittensScrollRect.GetComponent<RectTransform>();

		// Start positions are read from the scene layout before anything moves the grids. ShowTab
		// uses the power grid's start with its x mirrored as the off-screen spot for the normal
		// grid.
		normalScrollRectStartPosition = normalScrollRectRT.anchoredPosition;
        powerScrollRectStartPosition =  powerScrollRectRT.anchoredPosition;

        infoButtonRT = infoButton.GetComponent<RectTransform>();
        skinButtonsGroup = skinButtons.GetComponent<CanvasGroup>();
    }

    private void OnDestroy()
    {
    }
    #endregion

    #region Public methods //----------------------------------------------//
    /// <summary>
    /// Restores a fresh state on every entry: no selection, left turn, normal tab, planet
    /// background, hidden info text, and the grid parked below the view. Both previews start at y
    /// -900 and rise back to their layout position over 1.5 seconds.
    /// </summary>
    public override void OnEnter()
    {
        LockTab(false);
        step = SettingsStep.SETTINGS;
        turn = TeamSide.Left;
        SetSelected(null);
        currentScrollRect = normalKittensScrollRect;
        currentScrollRect.verticalNormalizedPosition = 1;
        checkSkin.gameObject.SetActive(false);
        playButton.gameObject.SetActive(false);
        normalTab.GetComponent<Toggle>().isOn = true;
        ActivateAll(backgroundPlanets, true);
        ActivateAll(backgroundRays, false);

        HideSelectedInfo();
		infoText.SetAlpha(0.0f);
        infoText.gameObject.SetActive(false);
        // Clearing the handle here means a handle left non-null from an earlier visit cannot block
        // the empty-slot message.
        showInfoTextCoroutine = null;

        // Toma el valor por defecto del alto del viewport
        currentScrollRectRT.anchoredPosition = new Vector2(currentScrollRectRT.anchoredPosition.x, -1280);

        leftKitten.Turn(false, ignoreAnimation: true);
        rightKitten.Turn(false, ignoreAnimation:true);

        RectTransform leftRT = leftKitten.GetComponent<RectTransform>();
        RectTransform rightRT = rightKitten.GetComponent<RectTransform>();

        // The layout positions are captured before the previews are pushed down, so the tweens
        // return them to where the scene placed them.
        Vector2 left = leftRT.anchoredPosition;
        Vector2 right = rightRT.anchoredPosition;

        leftRT.anchoredPosition = new Vector2(leftRT.anchoredPosition.x, -900);
        rightRT.anchoredPosition = new Vector2(rightRT.anchoredPosition.x, -900);

        leftRT.DOAnchorPos(left, 1.5f).SetEase(Ease.OutCubic);
        rightRT.DOAnchorPos(right, 1.5f).SetEase(Ease.OutCubic);

        gemsCount.text = UserProfile.Instance.GetGemsWon().ToString();
    }

    /// <summary>
    /// Muestra el tablero
    /// </summary>
    private void ShowGrid(float delay)
    {
        // Skin buttons and grid input stay off until the bounce finishes. OnGridShown then turns
        // them back on, gives the turn to the left side and selects the first kitten of the tab.
        skinButtonsGroup.interactable = false;
        normalTab.SetAsLastSibling();
        EnableSelection(false);

        currentScrollRectRT.DOAnchorPos(normalScrollRectStartPosition, 1.5f).SetDelay(delay).SetEase(Ease.OutBounce).
            OnComplete(() =>
            {
                OnGridShown();
            });
    }

    private void OnGridShown()
    {
        EnableSelection(true);
        SetTurn(TeamSide.Left);
        skinButtonsGroup.interactable = true;

        // Por defecto seleccionamos el primer kitten de la pestaña 
        SetDefaultKitten();
    }

    /// <summary>
    /// Oculta las opciones y muestra los botones de la skin
    /// </summary>
    /// <param name="smooth"></param>
    private void HideSettings(bool smooth)
    {
        CanvasGroup settingsGroup = settings.GetComponent<CanvasGroup>();
        if(smooth)
        {
            settingsGroup.DOFade(0.0f, 0.5f);
        }
        else
        {
            settingsGroup.alpha = 0;
        }
        // Interactivity drops at once even when fading, so the settings cannot be changed during
        // the half-second fade.
        settingsGroup.interactable = false;

        // posOut moves the settings buttons down by their own height. The skin buttons slide into
        // the zero spot 0.5 s later, once the settings buttons have left it.
        Vector2 posOut = new Vector2(0, -settingsButtons.rect.height);
        Vector2 posIn = Vector2.zero;

        if(smooth)
        {
            settingsButtons.DOAnchorPos(posOut, 0.5f);
            skinButtons.DOAnchorPos(posIn, 0.5f).SetDelay(0.5f);
        }
        else
        {
            settingsButtons.anchoredPosition = posOut;
            skinButtons.anchoredPosition = posIn;
        }
    }

    private void ShowSettings()
    {
        // Inverse of HideSettings, without animation: the settings are visible and usable again,
        // and the skin buttons are parked below by their own height.
        CanvasGroup settingsGroup = settings.GetComponent<CanvasGroup>();
        settingsGroup.alpha = 1;
        settingsGroup.interactable = true;

        settingsButtons.anchoredPosition = Vector2.zero;
        skinButtons.anchoredPosition = new Vector2(0, -skinButtons.rect.height);
    }

    /// <summary>
    /// Establece el turno y reinicia el scroll rect para elegir skin
    /// </summary>
    /// <param name="side"></param>
    private void SetTurn(TeamSide side)
    {
        // Deseleccionar skin lado anterior
        KittenSelected prevSelected = turn == TeamSide.Left ? leftKitten : rightKitten;
        // The old side is turned off before turn changes, because prevSelected is picked from the
        // old value. Passing the side that already has the turn switches it off and then on again.
        prevSelected.Turn(false, ignoreAnimation : true);

        turn = side;

        // Seleccionar skin lado actual
        KittenSelected nextSelected = turn == TeamSide.Left ? leftKitten : rightKitten;
        nextSelected.Turn(true, ignoreAnimation: true);

        // Establecer botón Okay o jugar dependiendo del lado
        checkSkin.gameObject.SetActive(side == TeamSide.Left);
        playButton.gameObject.SetActive(side == TeamSide.Right);
    }
    #endregion

    #region Private methods //---------------------------------------------//
    private void EndTransition(UnityEngine.Events.UnityAction callback)
    {
         ScreenManager.Pop();
    }

    public override void OnExit()
    {
		// Both grids go back to their layout spots, whichever tab was open, so the next OnEnter
		// starts from the same arrangement.
		normalScrollRectRT.anchoredPosition = normalScrollRectStartPosition;
		powerScrollRectRT.anchoredPosition = powerScrollRectStartPosition;
    }
    #endregion

    #region UI Callbacks //------------------------------------------------//

    public void OnHomeClicked()
    {
        EndTransition(OnEndTransition);
    }

    private void OnEndTransition()
    {
        ScreenManager.Pop();
        mode = GameMode.Multiplayer;
    }

    public void OnNextClicked()
    {
        // Each call advances step by one stage. The CPU coroutine also calls this after its pick
        // to finish the right side's turn.
        switch(step)
        {
            case SettingsStep.SETTINGS :
                HideSettings(true);

                // Muestra el tablero de kittens y hace visible el botón de Jugar/Ok
                ShowGrid(0.5f);
                // step moves on at once, while ShowGrid's bounce starts after a 0.5 s delay that
                // matches the settings fade.
                step = SettingsStep.PLAYER1TURN;
                break;
            case SettingsStep.PLAYER1TURN :
                SetTurn(TeamSide.Right);
                step = SettingsStep.PLAYER2TURN;

                // El check de elección de skin deja de ser visible
                checkSkin.gameObject.SetActive(false);
                playButton.gameObject.SetActive(true);

				// The right side opens on the tab that matches the left pick's category: a powered
				// skin forces the power tab, and a non-power skin forces the normal tab.
				if(leftKitten.CurrentSkin.Power != PowerType.NonPower)
				{
					powerTab.GetComponent<Toggle>().isOn = true;
				}
				else
				{
					normalTab.GetComponent<Toggle>().isOn = true;
				}

                // Locking comes after the toggle change because ShowTab returns early once
                // tabLocked is set. From here on, the right side cannot switch tabs or swipe.
                LockTab(true);

                // Por defecto seleccionamos el primer kitten de la pestaña 
                SetDefaultKitten();

                if (Mode == GameMode.SinglePlayer)
                {
                    // Grid input is blocked so the player cannot tap during the CPU roulette.
                    EnableSelection(false);
                    StartCoroutine(CPURandomChoiseCoroutine());
                }
                break;
            case SettingsStep.PLAYER2TURN :
                // Final stage: the chosen score, kitten count and both skins are handed to
                // ConfigManager before the game scene loads.
                ConfigManager.Instance.TargetScore = targetScore.Value;
                ConfigManager.Instance.KittensAmount = kittensAmount.Value;
                ConfigManager.Instance.LeftTeamSkin = leftKitten.CurrentSkin;
                ConfigManager.Instance.RightTeamSkin = rightKitten.CurrentSkin;
                GoToGame();
                break;
        }
    }

    private void GoToGame()
    {
        DebugUtils.Log("Going to game...");
        SceneLoader.Load("game");
    }

    private IEnumerator CPURandomChoiseCoroutine()
    {
        // The play button stays hidden through the roulette. OnSkinSelected also leaves the
        // buttons alone for the CPU side, and the coroutine calls OnNextClicked itself.
        playButton.gameObject.SetActive(false);
        KittenThumbnail[] allThumbnails = currentScrollRect.GetComponentsInChildren<KittenThumbnail>();

        // Detectar la skin para no escoger la misma que el jugador
        List<KittenThumbnail> validThumbnails = new List<KittenThumbnail>();
        foreach(KittenThumbnail thumb in allThumbnails)
        {
            // Candidates exclude the player's skin and empty slots, which are placeholders that
            // only show the searching message. Locked skins stay eligible for the CPU.
            if (thumb.SkinName != leftKitten.CurrentSkin.Name && thumb.SkinName != string.Empty)
            {
                validThumbnails.Add(thumb);
            }
        }

        yield return new WaitForSeconds(0.5f);

        if (validThumbnails.Count > 1)
        {
            // Fifteen random picks, each preceded by a wait of 0.3 × ((i+1)/15)². That is about
            // 0.0013 s before the first pick, 0.3 s before the last, and about 1.65 s in all, so
            // the right preview changes ever more slowly. The fifteenth pick is the final choice.
            int iters = 15;
            for (int i = 0; i < iters; i++)
            {
                yield return new WaitForSeconds(0.3f * ((float)(i + 1) / iters) * ((float)(i + 1) / iters));

                OnSkinSelected(validThumbnails[UnityEngine.Random.Range(0, validThumbnails.Count)]);
            }
        }
        else
        {
            // With a single candidate, it is chosen directly without the roulette.
            OnSkinSelected(validThumbnails[0]);
        }

        yield return new WaitForSeconds(0.5f);

        // step is PLAYER2TURN by now, so this call stores the choices and loads the game.
        OnNextClicked();
    }

    private void EnableSelection(bool state)
    {
        // Acts through the CanvasGroup on the current grid only; the other grid keeps its own
        // state.
        CanvasGroup cg = currentScrollRect.GetComponent<CanvasGroup>();
        cg.blocksRaycasts = state;
        cg.interactable = state;
    }

    /// <summary>
    /// Se selecciona un elemento del escroller para mostrar skin en el preview dependiendo del lado
    /// </summary>
    /// <param name="thumbnail"></param>
    public void OnSkinSelected(KittenThumbnail thumbnail)
    {
        // An empty skin name marks a placeholder slot. Instead of selecting it, the code shows the
        // searching message, only one at a time.
        if (thumbnail.SkinName == string.Empty)
        {
            if (showInfoTextCoroutine != null) return;

            showInfoTextCoroutine = StartCoroutine(ShowInfoText("[SearchingForNewBreeds]"));
            return;
        }

		SoundManager.Instance.PlaySfx("boton");

        // Locked skins can be previewed but not confirmed, because the buttons below stay hidden
        // for them. The CPU side is exempt, so a locked skin it draws still counts.
        bool hideStartButton = Mode == GameMode.SinglePlayer && turn == TeamSide.Right? false : thumbnail.IsLocked();

        // Seleccionar el elemento
        if(Mode == GameMode.Multiplayer || turn == TeamSide.Left)
        {
            // The selection box follows only human picks. The CPU side in single player updates
            // just the right preview.
            SetSelected(thumbnail);

            // Hacer visible la caja de selección
            float distance = thumbnail.GetComponent<RectTransform>().anchoredPosition.y;

            // distance is the thumbnail's y inside the scroll content. Above -140 (for example
            // -100) it is near the top, and the view scrolls to 1, the top. Below minus the
            // viewport height it is out of view underneath, and the view scrolls to 0, the bottom.
            // In between, the view stays where it is.
            if(distance > -140)
            {
                // Scroll automático hasta arriba
                DOTween.To(GetVerticalScroll, SetVerticalScroll, 1f, 0.5f);
            }
            else if(distance < -currentScrollRectRT.rect.height)
            {
                // Non visible abajo
                DOTween.To(GetVerticalScroll, SetVerticalScroll, 0f, 0.5f);
            }
        }

        // Informar del skin preview seleccionado
        KittenSelected previewKitten = turn == TeamSide.Left ? leftKitten : rightKitten;
        // The second argument is true only for the CPU side in single player.
        previewKitten.Setup(thumbnail.Info, Mode == GameMode.SinglePlayer && turn == TeamSide.Right);

        if(Mode == GameMode.SinglePlayer && turn == TeamSide.Right)
        {
            // The CPU side never touches the buttons; the coroutine advances by itself.
            return;
        }

        // Hacer visible el check del jugador, ocultando el del skin bloqueado si llega el caso
        checkSkin.gameObject.SetActive(!hideStartButton && turn == TeamSide.Left);
        playButton.gameObject.SetActive(!hideStartButton && turn == TeamSide.Right);
    }

    private void SetSelected(KittenThumbnail thumbnail)
    {
        // Null hides the box and the info button and forgets the thumbnail. OnEnter and ShowTab
        // use this to clear the selection.
        if(thumbnail == null)
        {
            clickedThumbnail = null;
            selected.gameObject.SetActive(false);   
            infoButton.gameObject.SetActive(false);
            return;
        }

        clickedThumbnail = thumbnail;

        selected.gameObject.SetActive(true);
        // The box is placed by world position, so it lines up with the thumbnail whatever the
        // scroll offset. OnScrolled repeats this on every scroll.
        selected.transform.position = thumbnail.transform.position;
        selected.Info = thumbnail.Info;

        // The info button appears only for powered skins and sits 160 units below the box.
        infoButton.gameObject.SetActive(thumbnail.Power != PowerType.NonPower);
        infoButtonRT.anchoredPosition = selected.GetComponent<RectTransform>().anchoredPosition - new Vector2(0, 160);
    }
    /// <summary>
    /// Getter and setter pair for DOTween.To, which tweens the current grid's normalized vertical
    /// scroll, where 1 is the top and 0 the bottom.
    /// </summary>
    private float GetVerticalScroll()
    {
        return currentScrollRect.verticalNormalizedPosition;
    }

    private void SetVerticalScroll(float value)
    {
        currentScrollRect.verticalNormalizedPosition = value;
    }

    public override void OnBackPressed()
    {
        // Back first closes an open info panel, so leaving takes a second press.
        if(infoPanel.gameObject.activeInHierarchy)
        {
            HideSelectedInfo();
            return;
        }

        // Cuando ya no se pueda pulsar ningún botón en pantalla podemos volver a la anterior
        if(skinButtonsGroup.interactable)
        {
            OnHomeClicked();
        }
    }

    public void OnLockClicked(string skinName)
    {
        // Logs a buy intent for the tapped skin name, then asks for confirmation, passing the gem
        // cost as a format argument of the localized message.
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("SkinName", skinName);
        AnalyticsManager.Instance.LogCustomEvent("Skin", "BuyIntent", parameters);

        GenericPopUp gPopUp = ScreenManager.Push<GenericPopUp>();

        int gemsNeeded = UserProfile.Instance.GetSkinInfo(skinName).GemsNeeded;
        gPopUp.SetPopUp(GPopUpYesCallback, GPopUpNoCallback, "[BuyConfirmation]", new object[] { gemsNeeded });
    }

    private void GPopUpNoCallback()
    {
        DebugUtils.Log("Buy Confirmation Dismissed!");
    }

    private void GPopUpYesCallback()
    {
        // The purchase acts on selected.Info, the skin under the selection box.
        if(UserProfile.Instance.BuyKittenSkin(selected.Info))
        {
            //// Toda la caña... por algún motivo hay que cambiar a la fuerza ésto o no la refresca
            selected.Info = selected.Info;
            clickedThumbnail.Info = clickedThumbnail.Info;
            // Reselecting re-runs the lock check and button logic, so the buttons reflect the
            // skin's new state.
            OnSkinSelected(clickedThumbnail);
            // The current side's preview is rebuilt from the refreshed info.
            if(turn == TeamSide.Left)
            {
                leftKitten.Setup(selected.Info, false);
            }
            else if(turn == TeamSide.Right)
            {
                rightKitten.Setup(selected.Info, false);
            }

            // Muestra popup de éxito
            GenericPopUp gPopUp = ScreenManager.Push<GenericPopUp>();
            gPopUp.SetPopUp(null, "[PurchaseSuccess]");
        }
        else
        {
            GenericPopUp gPopUp = ScreenManager.Push<GenericPopUp>();
            // On failure, the popup's yes action opens the shop scene.
            gPopUp.SetPopUp(GoShop, null, "[NotEnoughGems]");
        }
    }

    private void GoShop()
    {
        SceneLoader.Load("Shop");
    }
    #endregion
    #region Coroutines //--------------------------------------------------//
    private IEnumerator ShowInfoText(string key)
    {
        // Fades in over 0.2 s and rises to y 40 over 1 s, holds until the 2 s mark, then fades out
        // and snaps back to zero after the fade. It deactivates after about 2.2 s in all, and
        // clearing the handle at the end lets empty slots show the message again.
        RectTransform rect = infoText.GetComponent<RectTransform>();
        LocalizedText loc = infoText.GetComponent<LocalizedText>();
        loc.ChangeKey(key);
        infoText.gameObject.SetActive(true);
        infoText.DOFade(1.0f, 0.2f);
        rect.DOAnchorPos(new Vector2(0, 40), 1.0f);

        yield return new WaitForSeconds(2.0f);

        infoText.DOFade(0.0f, 0.2f).OnComplete(() =>
            {
                rect.anchoredPosition = Vector2.zero;
            });

        yield return new WaitForSeconds(0.2f);

        infoText.gameObject.SetActive(false);
        showInfoTextCoroutine = null;
    }
    #endregion

    #region Event Listeners //----------------------------------------------//

    public void OnScrolled(Vector2 verticalNormalizedvalue)
    {
        // Movemos la selección junto al scroll rect
        if(selected.gameObject.activeSelf)
        {
            // An active box implies clickedThumbnail is set, since SetSelected sets or clears both
            // together.
            selected.transform.position = clickedThumbnail.transform.position;
            infoButtonRT.anchoredPosition = selected.GetComponent<RectTransform>().anchoredPosition - new Vector2(0, 160);
        }
    }


    public void ShowTab(ScrollRect tab)
    {
        // Animated variant of ShowTab.
        ShowTab(tab, true);
    }

    public void ShowTab(ScrollRect tab, bool smooth)
    {
        // Asking for the tab that is already open, or any request while locked, does nothing.
        if (currentScrollRect == tab) return;
        if (tabLocked) return;

        // The selection is cleared because the box belongs to a thumbnail of the grid being left.
        SetSelected(null);

        // Posiciones de in y out
        Vector2 normalGridTarget = Vector2.zero;
        Vector2 powerGridTarget = Vector2.zero;

        if(currentScrollRect == normalKittensScrollRect)
        {
            // Going to power, the power grid takes the normal grid's start spot. The normal grid
            // moves to the power start with x mirrored; for example, a power start at x 720 sends
            // the normal grid to x -720, off the other side.
            normalGridTarget = new Vector2(-powerScrollRectStartPosition.x, powerScrollRectStartPosition.y);
            powerGridTarget = normalScrollRectStartPosition;

            // Reorganizamos los toggles para que se mantengan encima
            powerTab.SetAsLastSibling();

            // Animación para cada toggle cuando cambiamos la posición del que suelen estar detrás            
            normalTab.DOAnchorPos(new Vector2(normalTab.anchoredPosition.x, -30.0f), 0.25f);
            powerTab.DOAnchorPos(new Vector2(powerTab.anchoredPosition.x, 0.0f), 0.25f);

            // Rays go with the power tab and planets with the normal tab, matching OnEnter's
            // default.
            ActivateAll(backgroundRays, true);
            ActivateAll(backgroundPlanets, false);
        }
        else
        {
            normalGridTarget = normalScrollRectStartPosition;
            powerGridTarget = powerScrollRectStartPosition;

            // Going back restores both start positions. The active tab is drawn last and raised to
            // y 0, while the other tab is lowered to y -30.
            normalTab.SetAsLastSibling();
            normalTab.DOAnchorPos(new Vector2(normalTab.anchoredPosition.x, 0.0f), 0.25f);
            powerTab.DOAnchorPos(new Vector2(powerTab.anchoredPosition.x, -30.0f), 0.25f);

            ActivateAll(backgroundRays, false);
            ActivateAll(backgroundPlanets, true);
        }

        currentScrollRect = tab;
        currentScrollRectRT = currentScrollRect.GetComponent<RectTransform>();

        // During the settings step only the tabs, the background and currentScrollRect change; the
        // grids stay where they are.
        if (step == SettingsStep.SETTINGS) return;

        // Skin buttons stay off until the swap ends. OnTabShown then turns them on and selects the
        // new tab's first kitten.
        skinButtonsGroup.interactable = false;

        if (smooth)
        {
            // Animación de la transición entre los scrollrects
            normalScrollRectRT.DOAnchorPos(normalGridTarget, 0.5f);
            // Both tweens last 0.5 s, so the completion of the power grid's tween stands for the
            // whole swap.
            powerScrollRectRT.DOAnchorPos(powerGridTarget, 0.5f).OnComplete(
                () =>
                {
                    OnTabShown();
                });
        }
        else
        {
            normalScrollRectRT.anchoredPosition = normalGridTarget;
            powerScrollRectRT.anchoredPosition = powerGridTarget;
            OnTabShown();
        }
    }

    private void OnTabShown()
    {
        skinButtonsGroup.interactable = true;

        // Por defecto seleccionamos el primer kitten de la pestaña 
        SetDefaultKitten();
    }

    private void SetDefaultKitten()
    {
        // El parent es el verticalLayoutGroup y su child es clipRT (del rect mask)... y el child el objeto!!
        KittenThumbnail defaultKitten = currentScrollRect.transform.GetChild(0).GetChild(0).GetComponent<KittenThumbnail>();
        // Goes through OnSkinSelected, so lock checks, buttons and the preview all follow just as
        // for a tap.
        OnSkinSelected(defaultKitten);
    }

    public void OnSwipe(bool left)
    {
        if (tabLocked) return;

        // A left swipe asks for the power tab and a right swipe for the normal tab. The request is
        // ignored when that tab is already open, and the switch is made by turning the toggle on
        // rather than by calling ShowTab directly.
        if((currentScrollRect == powerKittensScrollRect && left) || (currentScrollRect == normalKittensScrollRect && !left))
        {
            return;
        }
        else
        {
            RectTransform rt = left ? powerTab : normalTab;
            rt.GetComponent<Toggle>().isOn = true;
        }
    }

    private void LockTab(bool state = true)
    {
        // The toggles are made non-interactive too, so the lock shows on screen as well as
        // blocking ShowTab and OnSwipe.
        tabLocked = state;
        normalTab.GetComponent<Toggle>().interactable = !state;
        powerTab.GetComponent<Toggle>().interactable = !state;
    }
    #endregion

    #region ShowInfo //----------------------------------------------------//
    private void ActivateAll(GameObject[] objects, bool state)
    {
        foreach (GameObject go in objects)
        {
            go.SetActive(state);
        }
    }

    public void ShowSelectedInfo()
    {
        infoPanel.gameObject.SetActive(true);
        // Opens the panel for the skin under the selection box, together with the info for that
        // skin's power.
        infoPanel.Setup(selected.Info, UserProfile.Instance.GetPowerInfo(selected.Info.Power));
    }

    public void HideSelectedInfo()
    {
        infoPanel.gameObject.SetActive(false);
    }
    #endregion
}
