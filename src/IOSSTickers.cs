/*
 * Popup that, on entering, clears the overlay and grows the body from zero to its current scale
 * over 0.25 s after a 0.75 s delay, then restores the overlay color. Closing or pressing back
 * records it as shown and pops it.
 */
using UnityEngine;
using DG.Tweening;
using ScreenLib;
using UnityEngine.UI;

public class IOSSTickers : AbstractScreen
{
    [SerializeField] private RectTransform body;
    [SerializeField] private Image overlay;

    public override void OnEnter()
    {
        Vector3 currentScale = body.localScale;
        Color currentColor = overlay.color;
        overlay.color = Color.clear;
        body.localScale = Vector3.zero;

        body.DOScale(currentScale, 0.25f).SetDelay( 0.75f).SetEase(Ease.InBounce).OnComplete(() =>
        {
            overlay.color = currentColor;
        });

    }
    public void OnClosePressed()
    {
        UserProfile.Instance.StickersPopupShown = true;
        ScreenManager.Pop();
    }

    public override void OnBackPressed()
    {
        this.OnClosePressed();
    }
}
