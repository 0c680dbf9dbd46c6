// The screen as text (the host's `show`): screen state, visible labels, buttons and sprites with a name, the characters,
// the board with screen points, boosts, and the sounds played since the last `show`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class TextScreen
{
    /// <summary>Every scene object, parents before children, in creation order.</summary>
    public static IEnumerable<GameObject> All()
    {
        foreach (GameObject root in EngineHost.SceneRoots.ToList())
        {
            foreach (GameObject go in Below(root)) yield return go;
        }
    }

    static IEnumerable<GameObject> Below(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            foreach (GameObject c in Below(go.transform.GetChild(i).gameObject)) yield return c;
        }
    }

    /// <summary>The active object with this name: the nth found (from 1), or the last (the most recent) when n is 0.</summary>
    public static GameObject FindActive(string name, int n = 0)
    {
        List<GameObject> found = All().Where(go => go.name == name && go.activeInHierarchy).ToList();
        return n > 0 ? found.ElementAtOrDefault(n - 1) : found.LastOrDefault();
    }

    /// <summary>The object of that name that `show` lists as a button: the nth (from 1, in show's order), or the last when n is 0.</summary>
    public static GameObject FindButton(string name, int n = 0)
    {
        List<GameObject> found = All().Where(go => go.name == name && Item(go) is string item && item.StartsWith("<")).ToList();
        return n > 0 ? found.ElementAtOrDefault(n - 1) : found.LastOrDefault();
    }

    /// <summary>How `show` lists a visible object: NAME=text for a label, &lt;NAME&gt; for a button, NAME:sprite for a
    /// sprite with a name (not the boost buttons' parts); null for what a player can't see.</summary>
    static string Item(GameObject go)
    {
        UILabel label = go.GetComponent<UILabel>();
        Collider button = go.GetComponent<Collider>();
        UISprite sprite = go.GetComponent<UISprite>();
        string item = label != null && label.enabled && !string.IsNullOrEmpty(label.text) ? go.name + "=" + Clean(label.text)
            : button != null ? "<" + go.name + (button.enabled ? ">" : " off>")
            : sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName) && Above<UpgradeButton>(go) == null ? go.name + ":" + sprite.spriteName : null;
        return item != null && Visible(go) ? item : null;
    }

    static bool Visible(GameObject go) => go.activeInHierarchy && Alpha(go) >= 0.02f && Above<Card>(go) == null
        && OnScreen(GameObject.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(go.transform.position));

    /// <summary>How many of the sounds played since the start `show` has printed.</summary>
    public static int Heard;

    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("== screen: " + (ScreenState.Instance != null ? ScreenState.Instance.Current.ToString() : "?"));
        Camera cam = GameObject.Find("Camera").GetComponent<Camera>();
        var groups = new List<KeyValuePair<string, List<string>>>();
        foreach (GameObject go in All())
        {
            string item = Item(go);
            if (item == null) continue;
            string group = Group(go);
            int i = groups.FindIndex(g => g.Key == group);
            if (i < 0) { groups.Add(new KeyValuePair<string, List<string>>(group, new List<string>())); i = groups.Count - 1; }
            groups[i].Value.Add(item);
        }
        foreach (var g in groups) sb.AppendLine("[" + g.Key + "] " + string.Join(" | ", g.Value));
        List<string> cast = All().Where(go => go.GetComponent<Character>() != null && Visible(go)).Select(go => go.name.Replace("(Clone)", "")).ToList();
        if (cast.Count > 0) sb.AppendLine("characters: " + string.Join(" ", cast));
        Board(sb, cam);
        if (ScoreBoard.Instance != null && GameManager.Instance != null && GameManager.Instance.GameHasStarted)
        {
            sb.Append("boosts:");
            foreach (UpgradeButton b in ScoreBoard.Instance.BoostsArray) sb.Append(" " + b.name + "=" + b.PowerUpState);
            sb.AppendLine();
            sb.AppendLine("moves " + ScoreBoard.Instance.MovesLeft + "  target " + TargetPanel.TargetCount + "  score " + ScoreBoard.Instance.ScoreCount + "  gold " + GameHub.Instance.UserProfile.Gold);
        }
        if (Heard < EngineHost.Played.Count) sb.AppendLine("sounds: " + string.Join(" ", EngineHost.Played.Skip(Heard).Select(c => c.name)));
        Heard = EngineHost.Played.Count;
        return sb.ToString();
    }

    static void Board(StringBuilder sb, Camera cam)
    {
        if (GameManager.Instance == null || GameManager.Instance.allTiles == null) return;
        List<Tile> tiles = GameManager.Instance.allTiles.Where(t => t != null && t.Card != null).OrderBy(t => t.PositionInGrid).ToList();
        if (!tiles.Any(t => t.gameObject.activeInHierarchy && t.Card.TileAlpha.alpha > 0.02f)) return;
        sb.AppendLine("board (G gold, S silver, B blue, P purple; % colour-blind; * special +N; # blocked; ~ hint), row 5 on top:");
        foreach (var row in tiles.GroupBy(t => t.Row).OrderByDescending(r => r.Key))
        {
            sb.Append(" r" + row.Key + ":");
            foreach (Tile t in row.OrderBy(t => t.Column))
            {
                Card c = t.Card;
                Vector3 p = cam.WorldToScreenPoint(t.transform.position);
                string v = c.Value >= 0 && c.Value < 5 ? "GSBPX"[c.Value].ToString() : "?";
                if (Build.Get<UISprite>(c, "CardSymbol").spriteName == "Tile03_ColorBlind") v += "%";
                if (c.SuperPower > 0) v += "*";
                if (c.transform.GetChild(0).localEulerAngles.z != 0) v += "~";
                if (c.Multiplier > 1) v += "+" + (c.Multiplier - 1);
                if (t.State == SelectionState.Blocked) v += "#";
                sb.Append(" " + t.PositionInGrid + ":" + v + "(" + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y) + ")");
            }
            sb.AppendLine();
        }
    }

    static float Alpha(GameObject go)
    {
        float a = 1f;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            UIWidget w = t.GetComponent<UIWidget>();
            if (w != null) a *= w.alpha;
        }
        return a;
    }

    static bool OnScreen(Vector3 p) => p.x >= 1 && p.y >= 1 && p.x <= Screen.width - 1 && p.y <= Screen.height - 1;

    static T Above<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    /// <summary>The nearest popup or screen (a PopupHelper) above the label, else its root.</summary>
    static string Group(GameObject go)
    {
        PopupHelper p = Above<PopupHelper>(go);
        if (p != null) return p.name;
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.name;
    }

    static string Clean(string text) => Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-)\]", "").Replace("\n", " ");
}
