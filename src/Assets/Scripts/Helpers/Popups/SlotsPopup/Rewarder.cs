/*
 * Plays the reward reveal for one slot result after a spin. GivePrize is a coroutine: it picks the
 * title, icon and amount for the slot type and tints the popup to match. It then waits, dims the
 * screen, slides the panel across and pops the message box. It adds coin particles or a reveal
 * sound, fades everything back out and sets AnimationFinished, which callers can poll to know the
 * sequence has ended. Start must run first, because TintPopup falls back on the green colours
 * Start reads from the amount label.
 */
using UnityEngine;
using System.Collections;

public class Rewarder : PopupHelper
{
	[SerializeField] private UISprite Animator;
	[SerializeField] private UISprite EarnMsgBox;
	[SerializeField] private UISprite EarnMsgBoxBorder;
	[SerializeField] private UISprite RewardIcon;
	[SerializeField] private UISprite RewardGlow;
	[SerializeField] private UILabel rewardAmountLabel;
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private GameObject MsgBoxFX;
	[SerializeField] private GameObject Blackout;

	[SerializeField] private ParticleSystem ParticlesSmoke;
	[SerializeField] private ParticleSystem ParticlesDebris;

	[SerializeField] private AnimationCurve ScaleCurve;
	[SerializeField] private AnimationCurve EarnPositionCurve;

	[HideInInspector] public bool AnimationFinished = false;
	/// <summary>
	/// The panel starts at the negated value (y = -750, below view) and tweens to y = +750, so it
	/// passes through the centre on its way out.
	/// </summary>
	private Vector3 offscreen = new Vector3(0, 750, 0);

	/// <summary>
	/// Default coin amount; the coin cases overwrite it from SlotsPopup.CoinRewards before it is
	/// shown or used as a particle count.
	/// </summary>
	private int CoinReward = 20;
	private Color lightGreen;
	private Color darkGreen;

	void Start()
	{
		// Saves the label's inspector colours as the green theme before TintPopup starts
		// overwriting them on the same label.
		lightGreen = rewardAmountLabel.color;
		darkGreen = rewardAmountLabel.effectColor;

		Animator.transform.localPosition = -offscreen;
	}

	/// <summary>
	/// Coroutine; run it with StartCoroutine. After the opening delay the animation takes about 0.6
	/// + 1.4 + 0.25 = 2.25 seconds before AnimationFinished becomes true.
	/// </summary>
	public IEnumerator GivePrize(SlotsItem.SlotTypes type = SlotsItem.SlotTypes.Coins1, bool ads = true)
	{
		int MovesReward = 0;

		// The enum name is the localization key, and the English text chosen below is the
		// fallback.
		string key = type.ToString();
		string english = string.Empty;
		
		// Types with no case here (Idle, Randomize, Spinning) keep the previous icon and amount
		// text and only get the green tint.
		switch (type)
		{

		case SlotsItem.SlotTypes.Coins1:
			english = (ads)? "COINS EARNED" : "EXTRA COINS";
			RewardIcon.spriteName = "slots_icon_coin";
			CoinReward = SlotsPopup.CoinRewards[0];
			rewardAmountLabel.text = "" + CoinReward;
			break;
		case SlotsItem.SlotTypes.Coins2:
			english = (ads) ? "COINS EARNED" : "EXTRA COINS";
			RewardIcon.spriteName = "slots_icon_coin2";
			CoinReward = SlotsPopup.CoinRewards[1];
			rewardAmountLabel.text = "" + CoinReward;
			break;
		case SlotsItem.SlotTypes.Coins3:
			english = (ads) ? "COINS EARNED" : "EXTRA COINS";
			RewardIcon.spriteName = "slots_icon_coin3";
			CoinReward = SlotsPopup.CoinRewards[2];
			rewardAmountLabel.text = "" + CoinReward;
			break;
					
		case SlotsItem.SlotTypes.Double:
			english = "DOUBLE REWARDS";
			RewardIcon.spriteName = "slots_icon_double";
			rewardAmountLabel.text = string.Empty;
			break;
			
		case SlotsItem.SlotTypes.Gift:
			english = "UNLOCK CHARACTER";
			RewardIcon.spriteName = "slots_icon_gift";
			rewardAmountLabel.text = string.Empty;
			break;

		case SlotsItem.SlotTypes.Heart1:
			english = "EXTRA MOVE";
			MovesReward = 1;
			rewardAmountLabel.text = "+" + MovesReward;
			RewardIcon.spriteName = "slots_icon_heart";
			break;
		case SlotsItem.SlotTypes.Heart2:
			english = "EXTRA MOVES!";
			MovesReward = 2;
			rewardAmountLabel.text = "+" + MovesReward;
			RewardIcon.spriteName = "slots_icon_heart2";
			break;
		case SlotsItem.SlotTypes.Heart3:
			english = "EXTRA MOVES!";
			MovesReward = 3;
			rewardAmountLabel.text = "+" + MovesReward;
			RewardIcon.spriteName = "slots_icon_heart3";
			break;
		// Tokens reuse the move counter for display, so the label reads "+3".
		case SlotsItem.SlotTypes.Tokens:
			english = "EXTRA TOKENS!";
			MovesReward = 3;
			rewardAmountLabel.text = "+" + MovesReward;
			RewardIcon.spriteName = "slots_icon_tokens";
			break;
		}

		TintPopup(type);		
		
		Core.Utils.LocalizeLabel(titleLabel, key, english);
		// Resizes the icon to its new sprite's native size, since the sprites differ per reward.
		RewardIcon.MakePixelPerfect();
		
		float duration = 2;
		// With ads the reveal waits 2 seconds instead of 1.
		float delay = ads ? 2 : 1;
		yield return new WaitForSeconds(delay);

		SoundManager.Instance.PlaySfx(SoundManager.Clips.Goofy, false, SoundManager.Sources.SFX);
		
		TweenAlpha.Begin (Blackout, 0.4f, 0.95f, 0);
		
		Animator.gameObject.SetActive(true); //turn on background
		
		TweenAlpha.Begin (Animator.gameObject, 0.3f, 1f, 0);
		
		Animator.transform.localPosition = -offscreen;
		// A single tween carries the panel from below the screen to above it over the full
		// duration; EarnPositionCurve decides how long it lingers near the centre.
		TweenPosition _tweenP = TweenPosition.Begin (Animator.gameObject, duration, offscreen);
		_tweenP.animationCurve = EarnPositionCurve;

		EarnMsgBox.transform.localScale = Vector3.zero;
		// The box grows from nothing to twice its size over 0.7 seconds, shaped by ScaleCurve.
		TweenScale _tweenS = TweenScale.Begin (EarnMsgBox.gameObject, 0.7f, Vector3.one* 2);
		_tweenS.animationCurve = ScaleCurve;

		//wait until the rest of the popup is in view
		yield return new WaitForSeconds(0.6f);

		//the icon msg box is in view
		MsgBoxFX.SetActive(true);
		
		// Only coin rewards get the jackpot sound and particles; the smoke count equals the coin
		// amount, so a 50-coin reward emits 50 particles.
		if (type == SlotsItem.SlotTypes.Coins1 || type == SlotsItem.SlotTypes.Coins2 || type == SlotsItem.SlotTypes.Coins3)
		{
			SoundManager.Instance.PlaySfx(SoundManager.Clips.Jackpot, false, SoundManager.Sources.SFX);
			
			ParticlesSmoke.Emit(CoinReward);
			ParticlesDebris.Emit(30);
		}
		else
		{
			SoundManager.Instance.PlaySfx(SoundManager.Clips.Reveal, false, SoundManager.Sources.SFX);
		}

		// 0.6 seconds have already passed, so this ends the wait at the tween's 2-second mark.
		yield return new WaitForSeconds(duration - 0.6f);
		TweenAlpha.Begin (Blackout, 0.3f, 0, 0);
		
		yield return new WaitForSeconds(0.25f);

		Animator.gameObject.SetActive(false);

		AnimationFinished = true;
	}

	/// <summary>
	/// Sets the sprite family and the colour pair shared by the glow, amount label and title
	/// outline. Coins and Double use the saved greens, hearts and Gift use a pink/dark-red pair
	/// with the coloured box, and Tokens use the same colours with the brown box.
	/// </summary>
	void TintPopup(SlotsItem.SlotTypes type)
	{
		Color lightColor = lightGreen;
		Color darkColor = darkGreen;

		switch (type)
		{
			case SlotsItem.SlotTypes.Double:
			case SlotsItem.SlotTypes.Coins1:
			case SlotsItem.SlotTypes.Coins2:
			case SlotsItem.SlotTypes.Coins3:
				EarnMsgBox.spriteName = "GreenButton";
				EarnMsgBoxBorder.spriteName = "GreenButton";
				lightColor = lightGreen;
				darkColor = darkGreen;
				break;

			case SlotsItem.SlotTypes.Heart1:
			case SlotsItem.SlotTypes.Heart2:
			case SlotsItem.SlotTypes.Heart3:
			case SlotsItem.SlotTypes.Gift:
				lightColor = new Color(255/255f, 212/255f, 227/255f, 1);
				darkColor = new Color(103/255f, 49/255f, 49/255f, 1);
				EarnMsgBox.spriteName = "ColorButton";
				EarnMsgBoxBorder.spriteName = "ColorButton";
				break;

			case SlotsItem.SlotTypes.Tokens:
				lightColor = new Color(255/255f, 212/255f, 227/255f, 1);
				darkColor = new Color(103/255f, 49/255f, 49/255f, 1);
				EarnMsgBox.spriteName = "BrownButton";
				EarnMsgBoxBorder.spriteName = "BrownButton";
			break;
		}

		RewardGlow.color = darkColor;
		RewardGlow.alpha = 0.3f;
		rewardAmountLabel.color = lightColor;
		rewardAmountLabel.effectColor = darkColor;
		titleLabel.effectColor = darkColor;
	}
}
