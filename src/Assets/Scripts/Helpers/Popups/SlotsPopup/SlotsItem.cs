/*
 * Drives one reel cell of the slots popup through its three phases: an idle drift, a fast blurred
 * spin, and a bounce into its final row. NextType supplies the next symbol from static counters
 * shared by every item. It skips heart and coin tiers the player has not upgraded. SetSlotType
 * either shows a symbol, or only records it in current while spinning so the blurred frames never
 * change the hidden result. AnimateSlot runs the phases in order and leaves the idle loop only
 * once something calls SetSlotType with a non-Idle type. The last item then reports back through
 * SlotsPopup.FinishSpin.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotsItem : MonoBehaviour 
{
	public int Row;
	public int Column;

	private UISprite slotIcon;
	private SlotsPopup SlotsPopup;
	private UISprite GLow;
	public SlotTypes current;

	public enum SlotTypes
	{
		Heart1,			//0
		Heart2,			//1
		Heart3,			//2
		Double,			//3
		Gift,			//4
		Coins1,			//5
		Coins2,			//6
		Coins3,			//7
		Tokens,			//8
		Idle,			//9
		Randomize,		//10
		Spinning		//11
	}

	private bool idle = true;
	private int Yoffset = 150;
	private int Xoffset = 155;

	/// <summary>
	/// Lays columns out 155 units apart: column 0 at x = -155, column 1 at 0, column 2 at 155. Row
	/// only sets the vertical rest position later, in AnimateSlot.
	/// </summary>
	public void Init(int row, int column, SlotsPopup instance)
	{
		SlotsPopup = instance;

		Row = row;
		Column = column;

		slotIcon = base.GetComponent<UISprite>();

		int x = (-Xoffset + Xoffset * column);
		this.gameObject.transform.localPosition = new Vector3(x, 0, 0);

		SetSlotType(SlotTypes.Idle,true);
	}

	/// <summary>
	/// Static, so all items share it: indices 0-2 are per-column idle counters, started at
	/// different points so the columns drift out of step, and index 3 is the single counter used
	/// while spinning or randomizing.
	/// </summary>
	static int[] NextTypeCount = new int[] {0,5,2,0};

	/// <summary>
	/// Figures out what slot type to display
	/// </summary>
	/// <returns>Slot type index</returns>
	/// <param name="idle">Whether the counter of this Column is used, rather than the shared spinning counter</param>
	public int NextType(bool idle = true)
	{				
		// Each call advances the chosen counter, so several items in the same column move through
		// the sequence together rather than separately.
		int x = idle ? Column : 3;
		NextTypeCount[x]++;
		NextTypeCount[x] = NextTypeCount[x] % SlotsPopup.typeQuantity;

		int heartLevel = ScoreBoard.Instance.SlotsHeartUpgradeLevel;
		int coinLevel = ScoreBoard.Instance.SlotsCoinUpgradeLevel;

		// Skips locked tiers. With heart level 0, landing on 1 (Heart2) jumps to 3 (Double),
		// passing over Heart2 and Heart3. With coin level 0, landing on 6 (Coins2) jumps to 8
		// (Tokens). The second modulo wraps any jump past typeQuantity.
		if (NextTypeCount[x] == 1 && heartLevel < 1)						
			NextTypeCount[x] += 2;
		else if (NextTypeCount[x] == 2 && heartLevel < 2)
			NextTypeCount[x] += 1;
		else if (NextTypeCount[x] == 6 && coinLevel < 1)
			NextTypeCount[x] += 2;
		else if (NextTypeCount[x] == 7 && coinLevel < 2)
			NextTypeCount[x] += 1;

		NextTypeCount[x] = NextTypeCount[x] % SlotsPopup.typeQuantity;

		return NextTypeCount[x];
	}

	public void SetSlotType(SlotTypes type = SlotTypes.Randomize, bool updateSprite = false)
	{
		// Any call with a non-Idle type clears idle, which is what ends AnimateSlot's idle loop.
		idle = type == SlotTypes.Idle;
		bool spinning = type == SlotTypes.Spinning;

		if (spinning)
			updateSprite = true;

		// Idle draws from this column's counter, while Randomize and Spinning draw from the shared
		// one. An explicit type passes through unchanged, which is how the final reveal reshows
		// current.
		if (type == SlotTypes.Randomize || type == SlotTypes.Spinning)
			type = (SlotTypes)NextType(false);
		else if (type == SlotTypes.Idle)
			type = (SlotTypes)NextType();

		switch (type)
		{
			case SlotTypes.Heart1:
				//if updating, then adjust the sprite, if revealing the slot, then adjust the current type and set the preview to the reward
				if (updateSprite)
				{
					slotIcon.spriteName = (spinning) ? "slots_blurry01" : "slots_icon_heart";
				}
				// A spinning frame changes only the blurred sprite; current holds the result that
				// was picked before the spin.
				if (!spinning)
					current = SlotTypes.Heart1;
				break;

			case SlotTypes.Heart2:
				if (updateSprite)
				{
					slotIcon.spriteName = (spinning) ? "slots_blurry01" : "slots_icon_heart2";
				}
				if (!spinning)
					current = SlotTypes.Heart2;
				break;

			case SlotTypes.Heart3:
				if (updateSprite)
				{
					slotIcon.spriteName = (spinning) ? "slots_blurry01" : "slots_icon_heart3";
				}
				if (!spinning)
					current = SlotTypes.Heart3;
				break;

			case SlotTypes.Double:
				if (updateSprite)
				{
					slotIcon.spriteName = (spinning) ? "slots_blurry02" : "slots_icon_double";
				}
				if (!spinning)
					current = SlotTypes.Double;
				break;

			case SlotTypes.Gift:
				if (updateSprite)
				{
					slotIcon.spriteName = (spinning) ? "slots_blurry03" : "slots_icon_gift";
				}
				if (!spinning)
					current = SlotTypes.Gift;
				break;

			case SlotTypes.Coins1:
				if (updateSprite)
				{
					slotIcon.spriteName = (spinning) ? "slots_blurry01" : "slots_icon_coin";
				}
				if (!spinning)
					current = SlotTypes.Coins1;
				break;

			case SlotTypes.Coins2:
				if (updateSprite)
				{
					slotIcon.spriteName = (spinning) ? "slots_blurry02" : "slots_icon_coin2";
				}
				if (!spinning)
					current = SlotTypes.Coins2;
				break;

			case SlotTypes.Coins3:
				if (updateSprite)
				{
					slotIcon.spriteName = (spinning) ? "slots_blurry03" : "slots_icon_coin3";
				}
				if (!spinning)
					current = SlotTypes.Coins3;
				break;

			case SlotTypes.Tokens:
				if (updateSprite)
				{
					slotIcon.spriteName = (spinning) ? "slots_blurry01" : "slots_icon_tokens";
				}
				if (!spinning)
					current = SlotTypes.Tokens;
				break;
		}

		//set the reward image custom size for the blurry spinning images
		if (spinning)
		{
			// Blurred frames are forced to 100x250 so the stretched strip looks the same on every
			// symbol; all other sprites return to native size.
			Vector2 size = new Vector2(100, 250);
			if (slotIcon.localSize != size)
			{
				slotIcon.width = (int)size.x;
				slotIcon.height = (int)size.y;
			}

		}
		else
			slotIcon.MakePixelPerfect();
	}
		
	/// <summary>
	/// The caller passes t as the starting progress along the idle path. That path runs from y =
	/// 300 to y = -300, one pass per 5 seconds, and on each wrap shows the next idle symbol.
	/// </summary>
	public System.Collections.IEnumerator AnimateSlot(float t)
	{
		int xPos = (int)gameObject.transform.localPosition.x;
		Vector3 startPos = new Vector3(xPos, Yoffset * 2, 0);
		Vector3 endPos = new Vector3(xPos, (-Yoffset * 2), 0);
		Vector3 squished = new Vector3(1f,0.85f,1f);
		Color endColor = new Color(0.7f,0.7f,0.7f,0.7f);

		Transform _t = this.transform;

		float seconds = 5;
		while (t <= 1 && idle)
		{
			t += Time.deltaTime / seconds;
			if (idle)
			{
				if (t > 1)					
					SetSlotType(SlotTypes.Idle, true);
				
				while(t >= 1)
					t--;
			}

			_t.localPosition = Vector3.Lerp(startPos, endPos, t);
			_t.localScale = Vector3.Lerp(squished, Vector3.one, AnimationCurvesList.Instance.Slots.Evaluate(t));
			slotIcon.color = Color.Lerp(endColor, Color.white, AnimationCurvesList.Instance.Slots.Evaluate(t));
			
			yield return null;
		}
		_t.localScale = Vector3.one;
		slotIcon.color = Color.white;

		float duration = 0;
		// Spin length grows with column, 0.5, 1.0 and 1.5 seconds, so the columns stop left to
		// right. Each blurred pass also slows, from 0.2 to 0.4 seconds.
		float spinningDuration = (0.5f + Column * 0.5f);

		SetSlotType(SlotTypes.Spinning);

		// Once duration passes 1, t stops being wrapped, so the loop ends when the current pass
		// goes past the bottom.
		while (t <= 1 || duration <= 1)
		{
			duration += Time.deltaTime / spinningDuration;
			t += Time.deltaTime / (0.2f + (Column/10f));

			if (duration <= 1) 
			{
				if (t > 1)
					SetSlotType(SlotTypes.Spinning);
				
				while(t >= 1)
					t--;
			}

			_t.localPosition = Vector3.Lerp(startPos, endPos, t);

			yield return null;
		}

		// Only one item, row 0 and column 0, starts the win-glow fade, so it runs once per spin.
		if (Row == 0 && Column == 0)
			TweenAlpha.Begin(SlotsPopup.WinGlow.gameObject, 1.5f, 0, 0);

		SetSlotType(current,true);

		t = 0;
		seconds = 0.4f;

		// Rest height is -150 + 150 x Row, so rows 0, 1 and 2 settle at y = -150, 0 and 150,
		// starting one column-count of row heights above.
		endPos = new Vector3(xPos, -Yoffset + Yoffset * Row, 0);
		startPos = new Vector3(xPos, endPos.y + Yoffset * SlotsPopup.columns, 0);

		float distance = Vector3.Distance (startPos, endPos);
		Vector3 DeltaPos = Vector3.up * distance;

		// Only the middle row plays the stop sound, giving one click per column halfway through
		// the 0.4-second settle.
		if (Row == 1)
			Invoke("PlaySlotStopSound", seconds/2);

		while (t <= 1)
		{
			t += Time.deltaTime / seconds;
			// The target lies as far below endPos as startPos is above it, so the curve's end
			// value of 0.5 lands exactly on endPos.
			_t.localPosition = Vector3.Lerp(startPos, endPos - DeltaPos, Mathfx.Berp(0,0.5f,t));
			// Rows other than the middle one shrink and dim as they settle, which leaves the
			// centre row standing out.
			if (Row != 1)
			{
				_t.localScale = Vector3.Lerp(Vector3.one, squished, t);
				slotIcon.color = Color.Lerp(Color.white, endColor, t);
			}
			yield return null;
		}

		// The last column stops last, and this row check picks a single item in it to end the
		// spin.
		if (Row == SlotsPopup.rows-1 && Column == SlotsPopup.columns-1)
			SlotsPopup.FinishSpin();
	}

	private void PlaySlotStopSound()
	{
		SoundManager.Instance.PlaySfx(SoundManager.Clips.SlotStop, false, SoundManager.Sources.SFX);
	}
}
