using System;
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
    /// A player past the first-run cutscene and the first tutorials, holding the given dark energy.
    /// </summary>
    public static void Veteran(double darkEnergy)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("OneTimeSetup", 1);
        Save("AchievementSaveTutorialInitialQuantity", 3);
        Save("AchievementSaveTutorialBuildQuantity", 3);
        Give(CurrencyID.DarkEnergy, darkEnergy);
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

    public static void Save(string key, double value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }

    public static void Give(CurrencyID currencyID, double amount)
    {
        Save("CurrencySave" + currencyID + "Quantity", amount);
    }

    public static double Saved(string key)
    {
        string value = PlayerPrefs.GetString(key);
        return value.Length == 0 ? 0 : Convert.ToDouble(value);
    }

    public static double Owned(CurrencyID currencyID)
    {
        return Saved("CurrencySave" + currencyID + "Quantity");
    }

    public static string Screen()
    {
        return Program.Screen();
    }

    /// <summary>
    /// The text the screen shows for the object whose path ends with the given parts, or null.
    /// </summary>
    public static string Shown(string pathEnd)
    {
        foreach (string line in Screen().Split('\n'))
        {
            int colon = line.IndexOf(": ");
            if (colon > 0 && line.Substring(0, colon).EndsWith("/" + pathEnd))
            {
                return line.Substring(colon + 2).TrimEnd('\r');
            }
        }
        return null;
    }

    /// <summary>
    /// Taps through whatever tutorial is showing.
    /// </summary>
    public static void SkipTutorial()
    {
        for (int i = 0; i < 5 && Program.Tap("Next").StartsWith("tapped"); i++)
        {
            Engine.Frame();
        }
    }

    public static void Tap(string name)
    {
        string result = Program.Tap(name);
        Assert.StartsWith("tapped", result);
        Engine.Frame();
    }

    /// <summary>
    /// The shown panel whose name text is the given one, e.g. "Panel3" for "Mine".
    /// </summary>
    public static string PanelNamed(string mainName)
    {
        foreach (string line in Screen().Split('\n'))
        {
            if (line.TrimEnd().EndsWith("/mainName: " + mainName))
            {
                string[] parts = line.Split('/');
                return parts[Array.IndexOf(parts, "Content") + 1];
            }
        }
        throw new Exception(mainName + " is not shown");
    }

    /// <summary>
    /// Builds a floor from the top build floor's list, confirming the purchase.
    /// </summary>
    public static void Build(string floorName)
    {
        if (GameManager.gameManager.towerManager.GetActiveFloor().GetEntityID() != EntityID.FloorBuildAbove)
        {
            Tap("Top");
        }
        Tap(PanelNamed(floorName) + "/Build");
        Tap("Confirm");
    }

    /// <summary>
    /// Runs the game until a cutscene has run out and the tower's buttons show again.
    /// </summary>
    public static void WaitForTower()
    {
        Assert.True(WaitFor("Panel/Top]", 20));
    }

    public static void Wait(double seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>
    /// Runs the game until the screen shows the text, for at most the given seconds.
    /// </summary>
    public static bool WaitFor(string text, double seconds)
    {
        for (double waited = 0; waited < seconds; waited += 0.5)
        {
            if (Screen().Contains(text))
            {
                return true;
            }
            Engine.Run(0.5);
        }
        return Screen().Contains(text);
    }
}
