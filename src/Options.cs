/*
 * Slides the content panel up from one canvas height below its placed spot on entry and off the
 * top on leaving, resetting or sending off the rocket and star to match. Leaving, from the home
 * button or Escape, pops this screen once the slide finishes, and the inTransition flag blocks a
 * second exit meanwhile. The music and SFX toggles write straight to UserProfile and then have
 * SoundManager reload its volume preferences.
 */
using UnityEngine;
using UnityEngine.UI;

using ScreenLib;
using SmartLocalization.Editor;
using DG.Tweening;
using UnityEngine.Events;

public class Options : AbstractScreen
{
    [SerializeField]
    private RectTransform m_Content;

    [SerializeField]
    private Toggle m_Music;
    [SerializeField]
    private Toggle m_SFX;

    [SerializeField]
    private RocketGeneral rocket;

    [SerializeField]
    private CreditsStar star;

    private Vector2 contentStartPosition;
    
    private Vector2 canvasRes;

    private bool inTransition;

    protected override void Awake()
    {
        base.Awake();
        // The slide distance is the CanvasScaler reference height, so the parent must carry a
        // CanvasScaler.
        canvasRes = transform.parent.GetComponent<CanvasScaler>().referenceResolution;
        contentStartPosition = m_Content.anchoredPosition;

        m_Music.isOn = UserProfile.Instance.MusicEnabled;
        m_SFX.isOn = UserProfile.Instance.SFXEnabled;
    }

    private void OnDestroy()
    {
    }

    public override void OnEnter()
    {
        // Resetting to the stored start aims every entry at the same spot. For example, start y 0
        // and reference height 1920 slide the panel from -1920 up to 0.
        m_Content.anchoredPosition = contentStartPosition;
        Vector2 currentPos = m_Content.anchoredPosition;
        m_Content.anchoredPosition = 
            new Vector2(m_Content.anchoredPosition.x, m_Content.anchoredPosition.y - canvasRes.y);

        float time = 0.5f;
        m_Content.DOAnchorPos(currentPos, time).SetEase(Ease.OutQuad);

        rocket.ResetMovement();
        star.ResetMovement();
    }

    private void EndTransition(UnityAction callback)
    {
        if(inTransition)
            return;
        inTransition = true;
        Vector2 goalPosition = new Vector2(m_Content.anchoredPosition.x, m_Content.anchoredPosition.y + canvasRes.y);
        float time = 0.5f;
        m_Content.DOAnchorPos(goalPosition, time).OnComplete(() =>
        {
            callback.Invoke();
        });

        rocket.MoveOut();
        star.MoveOut();
    }

    public void OnHomeClicked()
    {
        EndTransition(OnEndTransition);
    }

    private void OnEndTransition()
    {
        // It only pops when this screen is on top; the guard is cleared either way, so home and
        // back work again once a screen opened meanwhile is closed.
        if(ScreenManager.CurrentActive() == this)
        {
            ScreenManager.Pop();
        }
        inTransition = false;
    }

    public void OnCreditsClicked()
    {
        ScreenManager.Push<Credits>();
    }

    public void OnHowToPlayClicked()
    {
        // Push returns the HowToPlay instance even when it is already on the stack, so the rule
        // range is set either way.
        HowToPlay h = ScreenManager.Push<HowToPlay>();
        h.SetRule(HowToPlay.Rule.MOVE);
        h.MaxRule = HowToPlay.Rule.LOCK;
    }

    public void OnMusicToggleChanged(bool state)
    {
        UserProfile.Instance.MusicEnabled = state;
        SoundManager.Instance.LoadVolumePrefs();
    }

    public void OnSFXToggleChanged(bool state)
    {
        UserProfile.Instance.SFXEnabled = state;
        SoundManager.Instance.LoadVolumePrefs();
    }

    public override void OnBackPressed()
    {
        OnHomeClicked();
    }
}
