/*
 * Starts looping tweens once, in Start. The image moves from its y mirrored through zero back to
 * its placed world height, then bobs up and down forever. Meanwhile the wave keeps scaling up,
 * moving toward a local x of twice its sizeDelta.x and fading out, restarting each cycle.
 */
using UnityEngine;
using Gameplay;
using ScreenLib;
using DG.Tweening;
using UnityEngine.UI;

public class ConnectionLost : NetworkingStatus
{

    [SerializeField]
    private Image image;
    [SerializeField]
    private Image wave;

    void Start () 
    {
        float time = 1.4283748f;
        float scale = 2f;
        float waveTime = 1.1287762f;
        float moveFactor = 2;
        Sequence imgSeq = DOTween.Sequence();

        Vector2 pos = image.rectTransform.position;
        float ogY = pos.y;
        pos.y = -ogY;
        image.rectTransform.position = pos;
        imgSeq.Append(image.rectTransform.DOMoveY(ogY, time).SetEase(Ease.OutSine));

        // The bob target sits one eighth of sizeDelta.y below the rest height. For example, ogY
        // 300 and sizeDelta.y 160 give 280.
        float moveY = ogY - (0.125f) * image.rectTransform.sizeDelta.y;
        imgSeq.Append(image.rectTransform.DOMoveY(moveY, time).SetLoops(int.MaxValue, LoopType.Yoyo).SetEase(Ease.InOutSine));


        wave.rectTransform.DOScale(scale, waveTime).SetLoops(int.MaxValue);
        wave.rectTransform.DOLocalMoveX(moveFactor * wave.rectTransform.sizeDelta.x, waveTime).SetLoops(int.MaxValue);
        wave.DOFade(0, waveTime).SetLoops(int.MaxValue);
    }

}
