/*
 * Debug toolbar whose buttons raise on/off, plus/minus and dice events through the shared event
 * manager, with handlers that swap button sprites or add score. On Start it destroys its parent
 * object, so it removes itself as soon as it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugToolbar : MonoBehaviour
{
	public class Events
	{
		public enum EventOnOff
		{
			ON,
			OFF
		};

		public enum EventPlusMinus
		{
			PLUS,
			MINUS
		};

		public enum EventDice
		{
			D1,
			D2,
			D3,
			D4,
			D5,
			D6
		};

		public enum EventABCD
		{
			A,
			B,
			C,
			D
		};

		public class EventSliderLinear
		{
			public float length;
			public EventSliderLinear(float length)
			{
				this.length = length;
			}
		}
		public class EventSliderRound
		{
			public float degrees;
			public EventSliderRound(float degrees)
			{
				this.degrees = degrees;
			}
			public float GetRadians()
			{
				// Converts degrees to radians, e.g. 180 gives π and 90 gives about 1.5708.
				return (degrees * Mathf.PI / 180.0f);
			}
		}
	}

	public Image OnOffImage;
	public Sprite[] OnOffImageSprites;

	public Image DiceImage;
	public Sprite[] DiceImageSprites;

	private bool _isOnOffButtonClicked;
	private uint _iCurrentDiceValue = 1;

	// Unity Flow
	// ----------------------------------------------------------------------
	void Start()
	{
		// Destroys the parent, taking this toolbar and everything under that parent with it, so
		// the buttons below are live only until the end of the frame.
		Destroy(transform.parent.gameObject);
	}

	void OnDestroy()
	{
	}

	void EventOnOffHandler(Events.EventOnOff evt)
	{
		// Sprite 0 shows the on state and sprite 1 the off state; the array needs at least two
		// entries.
		int index = evt == DebugToolbar.Events.EventOnOff.ON ? 0 : 1;
		OnOffImage.sprite = OnOffImageSprites[index];
	}

	public void OnClickDebugWindow()
	{
		if (Singleton.GuiManager.DebugPopup != null)
		{
			Singleton.GuiManager.DebugPopup.ShowPopup();
		}
	}

	public void OnClickOnOff()
	{
		// Each click flips the stored flag, so the first click raises ON and the second OFF.
		_isOnOffButtonClicked = !_isOnOffButtonClicked;

		Events.EventOnOff evt = (_isOnOffButtonClicked ? Events.EventOnOff.ON : Events.EventOnOff.OFF);
		Singleton.EventManager.Raise(evt);
	}

	public void OnClickMinus()
	{
		Singleton.EventManager.Raise(Events.EventPlusMinus.MINUS);
	}

	public void OnClickPlus()
	{
		Singleton.EventManager.Raise(Events.EventPlusMinus.PLUS);
	}

	void EventPlusMinusHandler(Events.EventPlusMinus evt)
	{
		if (evt == Events.EventPlusMinus.PLUS)
		{
			// PLUS adds 10 points to the score.
			Singleton.GameManager.AddScore(10);
		}
		else if (evt == Events.EventPlusMinus.MINUS)
		{
		}
	}

	public void OnDiceClick()
	{
		// The value starts at 1, so the first click makes it 2 and raises D2; at 6 the remainder
		// is 0 and raises D6, and at 7 it wraps back to D1.
		++_iCurrentDiceValue;
		switch (_iCurrentDiceValue % 6)
		{
			case 1:
				Singleton.EventManager.Raise(Events.EventDice.D1);
				break;
			case 2:
				Singleton.EventManager.Raise(Events.EventDice.D2);
				break;
			case 3:
				Singleton.EventManager.Raise(Events.EventDice.D3);
				break;
			case 4:
				Singleton.EventManager.Raise(Events.EventDice.D4);
				break;
			case 5:
				Singleton.EventManager.Raise(Events.EventDice.D5);
				break;
			case 0:
				Singleton.EventManager.Raise(Events.EventDice.D6);
				break;
		}
	}

	void EventDiceHandler(Events.EventDice evt)
	{
		// Indexes sprites by the same remainder, so D6 shows sprite 0 and D1 sprite 1; the array
		// needs six entries.
		DiceImage.sprite = DiceImageSprites[_iCurrentDiceValue % 6];
	}
}
