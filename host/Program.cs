// The start: does Unity's part (scene, prefabs, frame loop, input, text screen) and reads commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const float Dt = 1f / 30f;

    public static void Main(string[] args)
    {
        int seed = 0;
        string prefs = "game.prefs.json", cloud = "game.cloud.json", lang = null, script = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--seed": seed = int.Parse(args[++i]); break;
                case "--prefs": prefs = args[++i]; break;
                case "--cloud": cloud = args[++i]; break;
                case "--lang": lang = args[++i]; break;
                default: script = args[i]; break;
            }
        }
        Start(seed, prefs, cloud, lang);
        TextReader input = script != null ? new StreamReader(script) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (!Run(line)) return;
        }
        Quit();
    }

    /// <summary>Sets up the engine as Unity's player would, and loads the scene "Main".</summary>
    public static void Start(int seed, string prefs, string cloud, string lang)
    {
        EngineHost.Reset();
        TextScreen.Heard = 0;
        UnityEngine.Random.InitState(seed);
        EngineHost.SetScreen(640, 1136);
        EngineHost.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        EngineHost.PrefsFile = prefs;
        LocationManager.DeviceLanguage = lang ?? "en";
        Services.CloudKeyValueStore.File = cloud;
        Prefabs.Register();
        EngineHost.RegisterScene("Main", SceneBuilder.Build);
        SceneManager.LoadScene("Main");
        Frame();
    }

    /// <summary>Runs one command line; false when the program should end.</summary>
    public static bool Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        switch (w[0])
        {
            case "wait": Wait(F(w[1])); break;
            case "tap": Tap(w[1], 0f, w.Length > 2 ? int.Parse(w[2]) : 0); break;
            case "hold": Tap(w[1], F(w[2])); break;
            case "tapat":
                EngineHost.SetPointer(new Vector3(F(w[1]), F(w[2]), 0f), true); Frame();
                EngineHost.SetPointer(new Vector3(F(w[1]), F(w[2]), 0f), false); Frame();
                break;
            case "drag": Drag(w); break;
            case "show": Console.Write(TextScreen.Show()); break;
            case "quit": Quit(); return false;
            default: Console.WriteLine("? unknown command: " + line.Trim()); break;
        }
        return true;
    }

    /// <summary>As Unity's player on quitting: OnApplicationQuit, then the PlayerPrefs are written.</summary>
    static void Quit()
    {
        EngineHost.Quit();
        PlayerPrefs.Save();
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Frame() => EngineHost.Frame(Dt);

    static void Wait(float seconds)
    {
        for (int i = 0; i < Mathf.Max(1, (int)Math.Round(seconds / Dt)); i++) Frame();
    }

    /// <summary>As NGUI's camera: press, (hold), release and click on the object named.</summary>
    static void Tap(string name, float hold, int n = 0)
    {
        GameObject go = TextScreen.FindButton(name, n);
        if (go == null) { Console.WriteLine("! " + name + " is not on the screen"); return; }
        Collider c = go.GetComponent<Collider>();
        if (c != null && !c.enabled) { Console.WriteLine("! " + name + " is disabled"); return; }
        go.SendMessage("OnPress", true);
        Frame();
        if (hold > 0) Wait(hold);
        if (go == null) return;
        go.SendMessage("OnPress", false);
        if (go != null) go.SendMessage("OnClick");
        Frame();
    }

    /// <summary>Presses at the first point, moves through each point over a few frames, releases at the last.</summary>
    static void Drag(string[] w)
    {
        var points = new List<Vector3>();
        for (int i = 1; i + 1 < w.Length; i += 2) points.Add(new Vector3(F(w[i]), F(w[i + 1]), 0f));
        EngineHost.SetPointer(points[0], true);
        Frame();
        for (int p = 1; p < points.Count; p++)
        {
            for (int s = 1; s <= 3; s++)
            {
                EngineHost.SetPointer(Vector3.Lerp(points[p - 1], points[p], s / 3f), true);
                Frame();
            }
        }
        EngineHost.SetPointer(points[points.Count - 1], false);
        Frame();
    }
}
