// The gameplay screen's panels: score and target at the top, the moves, the four boosts and the shuffle button.
using UnityEngine;
using static Build;

public static class GameplayPanels
{
    public static TargetPanel Target { get; private set; }
    public static GameObject TargetHighlight { get; private set; }

    public static void Build(GameObject gameplay, GameplayAnimator anim, GameManager gm)
    {
        GameObject top = Go("TopPanels", gameplay, new Vector3(0, 440, 0), typeof(UIWidget));
        Set(anim, "TopPanels", top);
        Set(anim, "Backdrop", Go("Backdrop", gameplay, typeof(UISprite)));
        Set(anim, "TilesBackdrop", Go("TilesBackdrop", gameplay, new Vector3(0, Grid.GridOffset, 0), typeof(UISprite)));
        GameObject moves = Go("Moves", gameplay, new Vector3(-220, 300, 0), typeof(UIWidget));
        Set(anim, "Moves", moves);

        GameObject sbGo = Go("ScoreBoard", gameplay);
        ScoreBoard sb = Add<ScoreBoard>(sbGo);
        Add<SuperPowers>(sbGo);
        sb.BoostsPrices = new[] { 15, 20, 25, 30 };
        sb.InflationAmount = 5f;
        Set(sb, "MovesLabel", Go("MovesLabel", moves, typeof(UILabel)).GetComponent<UILabel>());
        UILabel score = Go("ScoreLabel", top, new Vector3(-200, 0, 0), typeof(UILabel)).GetComponent<UILabel>();
        score.text = "0";
        Set(sb, "ScoreLabel", score);
        sb.RewardCountLabel = Go("GoldLabel", top, new Vector3(200, 0, 0), typeof(UILabel)).GetComponent<UILabel>();

        GameObject target = Go("TargetPanel", top, typeof(UIWidget));
        Target = Add<TargetPanel>(target);
        Target.TargetCountLabel = new[] { Go("TargetLabel", target, typeof(UILabel)).GetComponent<UILabel>() };
        TargetHighlight = Go("TargetHighlight", target, typeof(UISprite));
        TargetHighlight.GetComponent<UISprite>().alpha = 0f;

        GameObject boosts = Go("Boosts", gameplay, new Vector3(0, 150, 0), typeof(UIWidget));
        string[] names = { "BombBoost", "MineBoost", "MagnetBoost", "FlipAllBoost" };
        sb.BoostsArray = new UpgradeButton[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject b = Go(names[i], boosts, new Vector3(-225 + 150 * i, 0, 0), typeof(UISprite), typeof(BoxCollider));
            sb.BoostsArray[i] = Add<UpgradeButton>(b);
            Set(sb.BoostsArray[i], "Value", i);
            sb.BoostsArray[i].Fader = Go("Fader", b, typeof(UISprite));
            sb.BoostsArray[i].ProgressFill = Go("ProgressFill", b, typeof(UISprite)).GetComponent<UISprite>();
            GameObject ready = Go("ReadyLabel", b, new Vector3(0, 40, 0), typeof(UILabel));
            ready.SetActive(false);
            Set(sb.BoostsArray[i], "ReadyLabel", ready.GetComponent<UILabel>());
        }

        UpgradesManager um = Add<UpgradesManager>(Go("UpgradesManager", gameplay));
        UIButton shuffle = SceneBuilder.Button(moves, "ShuffleButton", new Vector3(440, 0, 0));
        Set(um, "ShuffleButton", shuffle);
        Set(um, "ShuffleCountLabel", Go("ShuffleCountLabel", shuffle.gameObject, typeof(UILabel)).GetComponent<UILabel>());
    }
}
