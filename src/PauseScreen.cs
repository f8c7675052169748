/*
 * Slides the pause panel in from one canvas height below on entry and off the top on leaving, as
 * Options does. Every exit pops a screen and then calls a Game method: LeaveMatch for home and
 * back, ClosePauseScreen for close and Escape, and PlayAgain for play again. Exits do nothing
 * while m_GameManager is unassigned or while an earlier exit is still sliding.
 */
using UnityEngine;
using UnityEngine.UI;

using ScreenLib;
using SmartLocalization.Editor;
using DG.Tweening;
using UnityEngine.Events;

public class PauseScreen : AbstractScreen 
{
    public Game m_GameManager;

    [SerializeField]
    private RectTransform content;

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
        canvasRes = transform.parent.GetComponent<CanvasScaler>().referenceResolution;
        contentStartPosition = content.anchoredPosition;
    }

    public override void OnEnter()
    {
        // Clearing the guard on entry lets a reopened pause screen exit again, because the
        // completion callback never clears it.
        inTransition = false;
        content.anchoredPosition = contentStartPosition;
        Vector2 currentPos = content.anchoredPosition;
        content.anchoredPosition = 
            new Vector2(content.anchoredPosition.x, content.anchoredPosition.y - canvasRes.y);

        float time = 0.5f;
        content.DOAnchorPos(currentPos, time).SetEase(Ease.OutQuad);

        rocket.ResetMovement();
        star.ResetMovement();
    }
    
    public override void OnExit()
    {
    }
	
	private void EndTransition(UnityAction callback)
    {
		if(inTransition)
			return;
		inTransition = true;
        Vector2 goalPosition = new Vector2(content.anchoredPosition.x, content.anchoredPosition.y + canvasRes.y);
        float time = 0.5f;
        content.DOAnchorPos(goalPosition, time).OnComplete(() =>
		{
			// Popping before the callback means the Game method runs with the pop already done.
			// Pop removes whatever is on top, which is this screen unless another was pushed over
			// it.
			ScreenManager.Pop();
            callback.Invoke();
		});

        rocket.MoveOut();
        star.MoveOut();
    }

    public void OnHomeClicked()
    {
        if(m_GameManager != null)
        {
            EndTransition(m_GameManager.LeaveMatch);
        }
    }

    public void OnBackClicked()
    {
        if(m_GameManager != null)
        {
            EndTransition(m_GameManager.LeaveMatch);
        }
    }

    public void OnCloseClicked()
    {
        if(m_GameManager != null)
        {
            EndTransition(m_GameManager.ClosePauseScreen);
        }
    }

    public void OnPlayAgainClicked()
    {
        if(m_GameManager != null)
        {
            EndTransition(m_GameManager.PlayAgain);
        }
    }

    public void OnOptionsClicked()
    {
        ScreenManager.Push<Options>();
    }

    public override void OnBackPressed()
    {
        OnCloseClicked();
    }
}
