using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does (engine reset, scene "Main"), and drives it with the host's commands.</summary>
public abstract class GameTest
{
    /// <summary>A fresh device: first launch, nothing saved.</summary>
    protected void Launch(int seed = 0)
    {
        Program.Start(seed, null, null, null);
        Wait(1);
    }

    /// <summary>A device whose player has chosen a character and played the tutorial: the home screen comes up.</summary>
    protected void LaunchPlayed(int seed = 0)
    {
        Launch(seed);
        PlayerPrefsX.SetBool("firsttime", false);
        GameHub.Instance.UserProfile.TimesPlayed = 1;
        Reload();
    }

    /// <summary>Reloads the scene, as the game's UndestroyableList does, and lets it come up.</summary>
    protected void Reload()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Wait(3);
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    protected void Wait(float seconds) => Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));

    protected void Tap(string name, float after = 1f)
    {
        Run("tap " + name);
        Wait(after);
    }

    protected static string Screen() => TextScreen.Show();

    protected static T Find<T>(string name) where T : Component
    {
        GameObject go = TextScreen.FindActive(name);
        return go == null ? null : go.GetComponent<T>();
    }

    protected static UserProfile Profile => GameHub.Instance.UserProfile;
}
