using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the Main scene the way a person does, through the example's own scene code, with the
/// player prefs kept in memory.
/// </summary>
public static class Play
{
    /// <summary>
    /// A new player: empty prefs, then the game starts and runs its first frame.
    /// </summary>
    public static void NewGame()
    {
        PlayerPrefs.DeleteAll();
        Start();
    }

    /// <summary>
    /// The game starts again on the saved prefs, as on the next launch.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        SceneManager.RegisterScene("Main", MainScene.Build);
        SceneManager.LoadScene("Main");
        Engine.Frame();
    }

    public static string Screen()
    {
        return Program.Screen();
    }

    public static void Tap(string name)
    {
        string result = Program.Tap(name);
        Assert.StartsWith("tapped", result);
        Engine.Frame();
    }

    public static void Wait(double seconds)
    {
        Engine.Run(seconds);
    }
}
