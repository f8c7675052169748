/*
 * Quit-confirmation screen. OnEnter slides the content up from one canvas height below its rest
 * spot. Yes quits the application, while No and back slide the content one canvas height up and
 * then pop the screen.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using ScreenLib;
using UnityEngine.UI;

public class Exit : AbstractScreen
{
    public RectTransform m_Content;

    private Vector2 contentStartPosition;

    private Vector2 canvasRes;

    private bool inTransition = false;

    protected override void Awake()
    {
        base.Awake();
        canvasRes = transform.parent.GetComponent<CanvasScaler>().referenceResolution;
        contentStartPosition = m_Content.anchoredPosition;
    }

    private void OnDestroy()
    {
    }

    public override void OnEnter()
    {
		m_Content.anchoredPosition = contentStartPosition;

        Vector2 contentPos = m_Content.anchoredPosition;
        m_Content.anchoredPosition = new Vector2(m_Content.anchoredPosition.x, 
        	m_Content.anchoredPosition.y - canvasRes.y);

        float contentTime = 0.5f;
        m_Content.DOAnchorPos(contentPos, contentTime).SetEase(Ease.OutQuad);
    }

    private void EndTransition(UnityAction callback)
    {
        // Blocks repeated No or back presses while the content is leaving.
        if (inTransition)
            return;

        inTransition = true;

        // Example: a reference height of 1920 and rest y 0 give a target y of 1920.
        Vector2 contentPos =
            new Vector2(m_Content.anchoredPosition.x, m_Content.anchoredPosition.y + canvasRes.y);


        float contentTime = 0.5f;
        m_Content.DOAnchorPos(contentPos, contentTime).OnComplete(() => {
            callback();
        });
    }

    public void OnYesClicked()
    {
        UnityEngine.Application.Quit();
    }

    public void OnNoClicked()
    {
        EndTransition(OnEndTransition);
    }

    private void OnEndTransition()
    {
        // Pops the screen and rearms the guard only when this screen is on top; otherwise
        // inTransition stays set.
        if (ScreenManager.CurrentActive() == this)
        {
            ScreenManager.Pop();
            inTransition = false;
        }
    }

    public override void OnBackPressed()
    {
        OnNoClicked();
    }
}
