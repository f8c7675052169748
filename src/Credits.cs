/*
 * Shows a credits screen that fades in, scrolls its content upward on its own after a wait, and
 * fades out before popping itself off the screen stack. Pressing the pointer pauses the
 * auto-scroll, dragging moves the content vertically by hand, and both a back press and a back
 * click take the same fade-out path.
 */
using DG.Tweening;
using ScreenLib;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class Credits : AbstractScreen
{
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float delay;
    [SerializeField]
    private CreditsRocket rocket;
    [SerializeField]
    private CreditsStar star;

    private CanvasGroup group;
    private bool manual = false;
    private float elapsedTime;
    /// <summary>
    /// Reference resolution of the root CanvasScaler; its height is subtracted from the content
    /// height to get the furthest scroll position.
    /// </summary>
    private Vector2 canvasRes;

    protected override void Awake()
    {
        base.Awake();
        group = GetComponent<CanvasGroup>();
        canvasRes = transform.root.GetComponent<CanvasScaler>().referenceResolution;
    }

    private void OnDestroy()
    {
        
    }

    public override void OnEnter()
    {
        group.alpha = 0;
        // Rewinds the content to the top each time the screen is entered.
        content.anchoredPosition = Vector2.zero;
        group.DOFade(1f, 0.2f);
        rocket.ResetMovement();
        star.ResetMovement();
    }

    private void EndTransition(UnityAction callback)
    {
        elapsedTime = 0;
        group.DOFade(0f, 0.2f).OnComplete(() => callback());
    }

    public override void OnExit()
    {
        
    }

    public void OnBackClicked()
    {
        EndTransition(OnEndTransition);
    }

    private void OnEndTransition()
    {
        ScreenManager.Pop();
    }

    private void Update()
    {
        elapsedTime += Time.deltaTime;

        if (elapsedTime > delay)
        {
            // Scrolling stops once y reaches content height minus reference height, e.g. 3000 -
            // 1080 = 1920, where the end of the content fills the view.
            if (content.anchoredPosition.y < content.sizeDelta.y - canvasRes.y && !manual)
            {
                Vector3 pos = content.anchoredPosition;
                pos.y += speed * Time.deltaTime;
                content.anchoredPosition = pos;
            }
        }
    }

    public void OnPointerDown()
    {
        manual = true;
    }

    public void OnPointerUp()
    {
        manual = false;
    }

    public void OnPointerDrag(BaseEventData data)
    {
        // Setting the timer to the delay makes auto-scroll resume on the first frame after release
        // instead of waiting the full delay again.
        elapsedTime = delay;
        PointerEventData eventData = (PointerEventData)data;
        Vector2 newDelta = eventData.delta;
        newDelta.x = 0;
        Vector2 newPos = content.anchoredPosition + newDelta;
        // A drag that would leave the 0 to limit range is dropped whole, not clamped, so the
        // content stays where it was.
        if (newPos.y > 0)
        {
            if (newPos.y < content.sizeDelta.y - canvasRes.y)
            {
                content.anchoredPosition = newPos;
            }
        }
    }

    public override void OnBackPressed()
    {
        OnBackClicked();
    }
}
