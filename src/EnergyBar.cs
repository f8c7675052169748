/*
 * Shows a player's power energy as a bar width from 0 to 1. The bar is clickable only when it is
 * full and belongs to the local human player. SetEnergy drives the width, glow and tutorial hand.
 * A click fires the power locally or through the network player object, and ExecutePower clears
 * the glow.
 */
using UnityEngine;
using UnityEngine.UI;
using FixMath.NET;
using DG.Tweening;

public class EnergyBar : MonoBehaviour
{
	[SerializeField] private Image bar;
	[SerializeField] private Image glow;
	[SerializeField] private Image limit;
	[SerializeField] private GameObject tutorialHand;
	private Player player;
	private RectTransform barRT;
	private float maxWidth;
	private CanvasGroup parentGroup;

	public Player Player
	{
		get { return player; }
		set { player = value; }
	}

	private void Awake()
	{
		barRT = bar.GetComponent<RectTransform>();
		// The authored width is taken as full energy.
		maxWidth = bar.rectTransform.sizeDelta.x;
		parentGroup = transform.parent.GetComponent<CanvasGroup>();
		// Starts unclickable; SetEnergy opens it only at full energy.
		parentGroup.interactable = false;
		parentGroup.blocksRaycasts = false;
		Clear();
	}

	public void Initialize()
	{
		// Endless yoyo: the glow alpha goes to 0 and back, about a third of a second each way.
		glow.DOFade(0.0f, 0.33333f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
	}

	public void OnBarClicked()
	{
		if(!player.Team.game.isPlayingSimulation)
		{
			return;
		}
		//The full-bar-clicking on a network means we want to activate the power
        if (ConfigManager.Instance.UsingNetworking)
            player.PlayerNet.EnergyBarClicked();
        else
            ExecutePower();
    }
	
	public void ExecutePower()
	{
		this.Player.Team.UsePower(this.Player.Team.Power.GetParameters());
		Clear();
	}

	public void SetEnergy(Fix64 amount, bool smooth = true)
	{
		if (amount < Fix64.Zero)
			amount = Fix64.Zero;

		if (amount > Fix64.One)
			amount = Fix64.One;

		Vector2 target = barRT.sizeDelta;
		// Example: amount 0.5 with maxWidth 200 gives a bar 100 wide.
		target.x = (float)amount * maxWidth;

		if (smooth)
		{
			limit.DOFade(1.0f, 0.2f);
			bar.rectTransform.DOSizeDelta(target, 1.0f);
			// The limit image fades in, stays while the width tweens over 1 s, then fades out.
			limit.DOFade(0.0f, 0.2f).SetDelay(1.0f);
		}
		else
		{
			bar.rectTransform.sizeDelta = target;
		}

		if (amount == Fix64.One)
		{
			OnBarFull();
		}

		if (amount == Fix64.Zero)
		{
			Clear();
		}

		if(amount == Fix64.One)
		{
			// "Local human" means a human player offline, or the local player's object when
			// networking.
			if(!ConfigManager.Instance.UsingNetworking && player.IsHuman || ConfigManager.Instance.UsingNetworking && player.PlayerNet.isLocalPlayer)
			{
				parentGroup.interactable = true;
				parentGroup.blocksRaycasts = true;
			}
			else
			{
				parentGroup.interactable = false;
				parentGroup.blocksRaycasts = false;
			}
		}
		else
		{
			parentGroup.interactable = false;
			parentGroup.blocksRaycasts = false;
		}
	}

	public void OnBarFull()
	{
		glow.gameObject.SetActive(true);
        //Just the first time players reach the full bar we show them a small visual tooltip
        //But only if the match is Single Player and the instace is not multiplayer
		if (!UserProfile.Instance.PowerTutorialDone && !ConfigManager.Instance.UsingNetworking && player.IsHuman)
        {
            tutorialHand.SetActive(true);
            UserProfile.Instance.PowerTutorialDone = true;
        }
	}

	public void Clear()
	{
		glow.gameObject.SetActive(false);
		tutorialHand.SetActive(false);
	}
}
