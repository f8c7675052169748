/*
 * Shows the match-lost message dropping from its stored start to y 0 over 1.5 s while the animator
 * takes route 0 or 1, as the integer Range excludes its upper bound. EndTransition fades lights
 * and text over 0.5 s, then pops; OnExit restores position and alpha for the next entry, and back
 * presses are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using ScreenLib;
using DG.Tweening;

public class MatchLost : AbstractScreen {
	[SerializeField] private RectTransform message;
	[SerializeField] private Image lights;
	[SerializeField] private Animator sadKittenAnimator;

	private Vector2 startPosition;

	protected override void Awake() {
		base.Awake();

		startPosition = message.anchoredPosition;
	}
	
	public override void OnEnter() {
		Vector2 targetPosition = new Vector2(startPosition.x, 0);
		float tweenTime = 1.5f;
		message.DOAnchorPos(targetPosition, tweenTime).SetEase(Ease.InQuad);
		sadKittenAnimator.SetInteger("Route", Random.Range(0, 2));
	}

	public override void OnExit() {
		message.anchoredPosition = startPosition;
		message.GetComponent<Text>().SetAlpha(1);
		lights.SetAlpha(1);
	}

	public void EndTransition() {
		sadKittenAnimator.SetTrigger("End");

		float fadeTime = 0.5f;
		lights.DOFade(0, fadeTime);
		message.GetComponent<Text>().DOFade(0, fadeTime).SetEase(Ease.InQuint).OnComplete(() => {
				ShowDebriefing();
		});
	}

	private void ShowDebriefing() {
		ScreenManager.Pop();
	}
	
	public override void OnBackPressed() {
	}
}
