/*
 * A tap target that records one press, hides itself, and clears its flag each time it is enabled.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour {

    public bool clicked = false;

    void OnEnable()
    {
        clicked = false;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            clicked = true;
            gameObject.SetActive(false);
        }
    }
}
