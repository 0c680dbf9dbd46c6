/*
 * Repeats a left or right step on the character popup while this button is held. The first step
 * fires on press, and after a 0.2 s delay further steps follow at an interval that shrinks from
 * 0.1 s toward 0.04 s. OnPress only records the held state and tints the sprite. Update does all
 * the timing by comparing Time.time with targets checked in wait().
 */
using UnityEngine;

public class ScrollButton : MonoBehaviour
{
    [SerializeField]
    private bool RightButton;

    [SerializeField]
    private CharacterPopup CacPopup;

    private UISprite ButtonSprite;

    private bool buttonDown;

    private bool firstClick;

    private float holdDownDelay = 0.2f;

    private float holdDownInterval = 0.1f;

    private float holdDownIntervalMinimum = 0.04f;

    /// <summary>
    /// Negative, so each repeat shortens the interval by 0.007 s.
    /// </summary>
    private float holdDownIntervalAcceleration = -0.007f;

    private Color onColor = Color.white;

    private Color offColor = Color.gray;

    private float holdDownDelayTarget;

    private float holdDownIntervalTarget;

    /// <summary>
    /// Live interval between repeats; every Update frame while the button is up resets it to
    /// holdDownInterval.
    /// </summary>
    private float _holdDownInterval;

    private void Awake()
    {
        ButtonSprite = GetComponent<UISprite>();
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            buttonDown = true;
            ButtonSprite.color = offColor;
        }
        else
        {
            buttonDown = false;
            // Restores the colour only if it is still the pressed tint, so any other colour set
            // during the press is kept.
            if (ButtonSprite.color == offColor)
            {
                ButtonSprite.color = onColor;
            }
        }
    }

    private void Update()
    {
        if (buttonDown)
        {
            // The first frame of a press fires at once and arms the initial delay.
            if (!firstClick)
            {
                firstClick = true;
                holdDownDelayTarget = Time.time + holdDownDelay;
                ButtonPressed();
            }
            else if (!wait())
            {
                // Repeats fire only after both the initial delay and the previous interval have
                // passed. The next target is set before accelerating, so it uses the interval from
                // before this step.
                holdDownIntervalTarget = Time.time + _holdDownInterval;
                ButtonPressed();
                UpdateAcceleration();
            }
        }
        else
        {
            // Clearing firstClick on release makes the next press fire immediately again.
            firstClick = false;
            ResetAcceleration();
        }
    }

    private void ButtonPressed()
    {
        if (RightButton)
        {
            CacPopup.OnRightClicked();
        }
        else
        {
            CacPopup.OnLeftClicked();
        }
    }

    private bool wait()
    {
        if (Time.time < holdDownDelayTarget || Time.time < holdDownIntervalTarget)
        {
            return true;
        }
        return false;
    }

    private void UpdateAcceleration()
    {
        // Steps down only while a full step stays above the minimum, otherwise clamps: from 0.1 s
        // the interval goes 0.093, 0.086, … 0.051, 0.044, then 0.04 and stays there.
        if (_holdDownInterval > holdDownIntervalMinimum - holdDownIntervalAcceleration)
        {
            _holdDownInterval += holdDownIntervalAcceleration;
        }
        else
        {
            _holdDownInterval = holdDownIntervalMinimum;
        }
    }

    private void ResetAcceleration()
    {
        _holdDownInterval = holdDownInterval;
    }
}
