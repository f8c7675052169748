/*
 * Shows the match-won message: on entry it grows from zero with an elastic ease, the lights fade
 * in once it has grown, and every star child flies outward in a random direction while two light
 * children spin opposite ways each frame. A back press runs EndTransition, which shrinks the
 * message and fades the lights before popping the screen; OnExit resets the stars.
 */
using UnityEngine;
using DG.Tweening;
using ScreenLib;
using SmartLocalization.Editor;
using UnityEngine.UI;

public class MatchEnded : AbstractScreen {
	[SerializeField] private RectTransform message;
	[SerializeField] private CanvasGroup lights;
	[SerializeField] private Transform stars;

	private float startScale;
	private Transform lights1;
	private Transform lights2;
	
	public void Setup(string messageKey) {
		LocalizedText localizedText = message.GetComponentInChildren<LocalizedText>();
		localizedText.ChangeKey(messageKey);
	}

	protected override void Awake() {
		base.Awake();

		// Design-time scale, the target of the grow on entry and the start of the shrink on exit.
		startScale = message.localScale.x;
		lights1 = lights.transform.GetChild(0);
		lights2 = lights.transform.GetChild(1);
	}
	
	public override void OnEnter() {
		// Prepare lights.
		lights.alpha = 0;

		// Prepare message.
		float targetScale = startScale;
		message.localScale = Vector3.zero;

		float enlargingTime = 0.5f;
		message.DOScale(targetScale, enlargingTime).SetEase(Ease.OutElastic);
		lights.DOFade(1, 0.25f).SetDelay(enlargingTime);

		// Explode starts.
		foreach (Transform star in stars) {
			var starRect = star.GetComponent<RectTransform>();

			Vector2 targetPos = Vector2.zero;
			// insideUnitCircle can return the zero vector, which has no direction to normalize, so
			// it is drawn again.
			while (targetPos.magnitude == 0) {
				targetPos = UnityEngine.Random.insideUnitCircle;
			}
			targetPos.Normalize();
			// A unit direction such as (0.6, 0.8) becomes (1200, 1600).
			targetPos *= 2000;

			// Multiplies the current scale, which is why OnExit resets it to one.
			starRect.localScale *= UnityEngine.Random.Range(0.5f, 1.5f);
			starRect.DOAnchorPos(targetPos, 1.5f).SetDelay(UnityEngine.Random.Range(0.2f, 1f));
		}
	}

	public override void OnExit() {
		foreach (Transform star in stars) {
			var starRect = star.GetComponent<RectTransform>();
			// A star still flying would overwrite the reset below.
			starRect.DOKill();
			starRect.anchoredPosition = Vector3.zero;
			starRect.localScale = Vector3.one;
		}
	}
	
	public void EndTransition() {
		lights.alpha = 1;

		// Prepare message.
		float targetScale = 0;
		message.localScale = new Vector3(startScale, startScale, startScale);

		float shrinkingTime = 0.2f;
		message.DOScale(targetScale, shrinkingTime);
		lights.DOFade(0, 0.25f).OnComplete(() => {
			ShowDebriefing();
		});
	}
	
	void Update() {
		lights1.Rotate(0, 0, - Time.deltaTime * 40);
		lights2.Rotate(0, 0, Time.deltaTime * 40);
	}

	private void ShowDebriefing() {
		// A second back press runs its own fade; only the first pops, while this screen is on top.
		if (ScreenManager.CurrentActive() == this) {
			ScreenManager.Pop();
		}
	}
	
	public override void OnBackPressed() {
		EndTransition();
	}
}
