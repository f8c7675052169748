/*
 * Keeps one persistent loading screen that fades its canvas group in and out around scene loads,
 * and can first fade out a splash before loading the main menu. Awake replaces any earlier
 * instance, registers with SceneLoader and hooks the transition-end event so m_OnLoadingCanBegin
 * listeners are raised. Show either runs FadeRoutine or toggles the object directly, and both
 * paths end by calling Open. Back presses are ignored.
 */
using System.Collections;
using ScreenLib;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : AbstractScreen, ILoadingScreen
{
    public event LoadingCanBeginDelegate m_OnLoadingCanBegin;

    public bool m_UseSplash = false;
    public CanvasGroup m_SplashCanvasGroup;
    public Animator m_KittenAnimator;

    private static LoadingScreen m_Instance;

    private CanvasGroup m_CanvasGroup;

    private bool m_IsFirstTime = true;

    public static LoadingScreen Instance { get { return m_Instance; } }

    protected override void Awake()
    {
        base.Awake();

        // The earlier instance's whole parent object is destroyed, so only the newest screen
        // remains; its parent is then kept across scene loads.
        if (m_Instance)
            Destroy(m_Instance.gameObject.transform.parent.gameObject);
        m_Instance = this;

        m_CanvasGroup = GetComponent<CanvasGroup>();
        DontDestroyOnLoad(gameObject.transform.parent);
        m_OnTransitionEnd += OnLoadingAnimationEnded;
        SceneLoader.RegisterLoadingScreen(this);
    }

    protected void Start()
    {
        if (m_UseSplash)
        {
            // The splash waits two seconds, fades out over 1.5 seconds, then loads the main menu.
            StartCoroutine(FadeRoutine(m_SplashCanvasGroup, false, 1.5f, true));
        }
        else
        {
            if (m_SplashCanvasGroup)
                m_SplashCanvasGroup.gameObject.SetActive(false);
            GotoMain();
        }
    }

    private void GotoMain()
    {
        SceneLoader.Load("MainMenu", false);
    }

    public void Show(bool show = true, bool skipAnim = false)
    {
        if (skipAnim == false)
        {
            gameObject.SetActive(true);

            // The first call fades from the current alpha; later calls start from the opposite
            // end, so showing goes from 0 up to 1.
            if (m_IsFirstTime)
                m_IsFirstTime = false;
            else
                m_CanvasGroup.alpha = show ? 0 : 1.0f;

            StartCoroutine(FadeRoutine(m_CanvasGroup, show, 1.0f));
        }
        else
        {
            gameObject.SetActive(show);
            Open();
        }
    }


    IEnumerator FadeRoutine(CanvasGroup canvasGroup, bool show, float time, bool usingSplash = false, float startDelay = 0)
    {
        yield return new WaitForSeconds(startDelay);
        float direction = show ? 1 : -1;

        if (usingSplash)
        {
            yield return new WaitForSeconds(2.0f);
        }
        else
        {
            m_KittenAnimator.SetBool("isLoading", true);
        }

        while (show ? (canvasGroup.alpha < 1) : (canvasGroup.alpha > 0))
        {
            // With time 1.0 at 60 fps, alpha moves about 0.016 per frame, so a full fade takes
            // about one second, even when the time scale is zero.
            canvasGroup.alpha += Time.unscaledDeltaTime * (1 / time) * direction;

            yield return new WaitForEndOfFrame();
        }

        if (usingSplash)
        {
            GotoMain();
        }
        else
        {
            if (canvasGroup.alpha <= 0f)
            {
                m_KittenAnimator.SetBool("isLoading", false);
                gameObject.SetActive(false);
            }
            Open();
        }
    }

    private void OnLoadingAnimationEnded(IScreen screen)
    {
        if (m_OnLoadingCanBegin != null)
            m_OnLoadingCanBegin();
    }

    public void UpdateProgress(float progress)
    {
    }

    public override void OnBackPressed()
    {
        // prevent on loading screen ..
    }

}
