/*
 * Shows the tie result. On entry the message slides from its scene position to y 0 with an
 * accelerating ease, and the sad kitten animator gets a random route, 0 or 1. EndTransition
 * triggers the animator's end, fades the lights and the message, then pops the screen. OnExit
 * restores the position and full alpha for the next visit.
 */
using DG.Tweening;
using ScreenLib;
using UnityEngine;
using UnityEngine.UI;

public class MatchTie : AbstractScreen
{
    [SerializeField]
    private RectTransform message;

    [SerializeField]
    private Image lights;

    [SerializeField]
    private Animator sadKittenAnimator;

    #region Cached properties
    Vector2 startPosition;
    #endregion

    #region Monobehaviour callbacks
    protected override void Awake()
    {
        base.Awake();
        startPosition = message.anchoredPosition;
    }
    #endregion

    #region Public methods
    public override void OnEnter()
    {
        // Derecha centrado
        Vector2 endPosition = new Vector2(startPosition.x, 0);
        float time = 1.5f;

        message.DOAnchorPos(endPosition, time).SetEase(Ease.InQuad);
        sadKittenAnimator.SetInteger("Route", Random.Range(0, 2));
    }

    public override void OnExit()
    {
        message.anchoredPosition = startPosition;
        message.GetComponent<Text>().SetAlpha(1.0f);
        lights.SetAlpha(1.0f);
    }

    public void EndTransition()
    {
        sadKittenAnimator.SetTrigger("End");
        lights.DOFade(0.0f, 0.5f);
        message.GetComponent<Text>().DOFade(0.0f, 0.5f).SetEase(Ease.InQuint).OnComplete(() =>
        {
            ShowDebriefing();
        });
    }

    private void ShowDebriefing()
    {
        ScreenManager.Pop();
    }

    /// <summary>
    /// Back is ignored, so only EndTransition leaves this screen.
    /// </summary>
    public override void OnBackPressed()
    {
    }
    #endregion
}
