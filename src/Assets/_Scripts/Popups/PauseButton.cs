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
        var b = !SelectionManager.Instance.SelectionIsBlocked ? 1f : 0.2f;
        if(TutorialScreen.Instance != null) b = 0.2f;
        alphaSprite.alpha = b;
    }
}
