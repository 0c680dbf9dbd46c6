/*
 * Every frame, the pause button is dimmed to 0.2 alpha while selection is blocked or a
 * TutorialScreen instance exists; otherwise it is fully opaque.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    UISprite alphaSprite;

    void Start()
    {
        alphaSprite = GetComponent<UISprite>();
    }

    void Update()
    {
        var alpha = !SelectionManager.Instance.SelectionIsBlocked ? 1f : 0.2f;
        if(TutorialScreen.Instance != null) alpha = 0.2f;
        alphaSprite.alpha = alpha;
    }
}
