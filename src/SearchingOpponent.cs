/*
 * Starts the image's entry animation once, in Start. The image moves from its y mirrored through
 * zero back to its placed world height over about 1.43 seconds, then bobs down by one eighth of
 * sizeDelta.y and back forever.
 */
using UnityEngine;
using Gameplay;
using ScreenLib;
using DG.Tweening;
using UnityEngine.UI;

public class SearchingOpponent : NetworkingStatus
{

    [SerializeField]
    private Image image;

    void Start () 
    {
        float time = 1.4283748f;
        Sequence imgSeq = DOTween.Sequence();

        Vector2 pos = image.rectTransform.position;
        float ogY = pos.y;
        pos.y = -ogY;
        image.rectTransform.position = pos;
        imgSeq.Append(image.rectTransform.DOMoveY(ogY, time).SetEase(Ease.OutSine));

        float moveY = ogY - (0.125f) * image.rectTransform.sizeDelta.y;
        imgSeq.Append(image.rectTransform.DOMoveY(moveY, time).SetLoops(int.MaxValue, LoopType.Yoyo).SetEase(Ease.InOutSine));
    }
}
