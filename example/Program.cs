using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: stands in for the phone's screen and touch. It loads the scenes, then reads commands,
/// one a line, until "quit" or the end of input. PlayerPrefs live in a file, by default game.prefs in
/// the working folder; "--prefs PATH" sets another.
/// </summary>
public static class Program
{
    const string Help = "commands: wait S | screen | tap NAME | back | pause | resume | quit";

    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string prefs = "game.prefs";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--prefs")
            {
                prefs = args[i + 1];
            }
        }
        PlayerPrefs.Load(prefs);
        bool quitting = false;
        Application.quitting += () => quitting = true;
        Start();
        Console.WriteLine(Help);

        string line;
        while (!quitting && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "wait":
                    double seconds;
                    if (double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        Engine.Run(seconds);
                    }
                    else
                    {
                        Console.WriteLine("wait needs seconds, e.g. wait 10");
                    }
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                case "tap":
                    Console.WriteLine(Tap(argument));
                    Engine.Frame();
                    break;
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    Engine.Frame();
                    break;
                case "pause":
                    Engine.Pause(true);
                    break;
                case "resume":
                    Engine.Pause(false);
                    Engine.Frame();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }
        if (!quitting)
        {
            Application.Quit();
        }
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>
    /// Registers the scenes and loads "Loading", as the phone would open the game.
    /// </summary>
    public static void Start()
    {
        SceneManager.RegisterScene("Loading", LoadingScene.Build);
        SceneManager.RegisterScene("Main", MainScene.Build);
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// What the screen shows: every visible text with its object path, and every visible button
    /// with whether it is lit (its pressed look) and whether it can be pressed. Animations decide visibility in the game, so a speech bubble
    /// the game has hidden and the tutorial panel with no tutorial running count as hidden.
    /// </summary>
    public static string Screen()
    {
        StringBuilder output = new StringBuilder();
        foreach (GameObject gameObject in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Describe(gameObject.transform, "", output);
        }
        return output.ToString();
    }

    static void Describe(Transform transform, string path, StringBuilder output)
    {
        if (!transform.gameObject.activeInHierarchy || IsHidden(transform))
        {
            return;
        }
        path = path.Length == 0 ? transform.name : path + "/" + transform.name;
        Text text = transform.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            output.AppendLine(path + ": " + text.text);
        }
        Button button = transform.GetComponent<Button>();
        if (button != null)
        {
            GameButton gameButton = transform.GetComponent<GameButton>();
            string state = gameButton != null && gameButton.IsOverridden() ? " (on)" : "";
            output.AppendLine("[" + path + "]" + state + (button.interactable ? "" : " (can't be pressed)"));
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            Describe(transform.GetChild(i), path, output);
        }
    }

    static bool IsHidden(Transform transform)
    {
        SpeechBubble bubble = transform.GetComponent<SpeechBubble>();
        if (bubble != null && !bubble.bubbleAnimator.GetBool("Show"))
        {
            return true;
        }
        UITutorial tutorial = transform.GetComponent<UITutorial>();
        return tutorial != null && tutorial.GetTutorialManager().GetActiveTutorialEntity() == null;
    }

    /// <summary>
    /// Taps the visible button with the given name. "Panel1/Build" names the Build button inside
    /// Panel1: the parts must appear in the button's path in order, the last being its own name.
    /// </summary>
    public static string Tap(string name)
    {
        List<string> paths = new List<string>();
        List<Button> buttons = new List<Button>();
        foreach (GameObject gameObject in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Find(gameObject.transform, "", name, paths, buttons);
        }
        if (buttons.Count == 0)
        {
            return "no button " + name + " on the screen";
        }
        if (buttons.Count > 1)
        {
            return name + " is ambiguous: " + string.Join(", ", paths);
        }
        return buttons[0].Tap() ? "tapped " + paths[0] : paths[0] + " can't be pressed";
    }

    static bool IsNamed(string path, string name)
    {
        string[] parts = path.Replace("(Clone)", "").Split('/');
        string[] wanted = name.Split('/');
        if (parts[parts.Length - 1] != wanted[wanted.Length - 1])
        {
            return false;
        }
        int next = 0;
        for (int i = 0; i < parts.Length - 1 && next < wanted.Length - 1; i++)
        {
            if (parts[i] == wanted[next])
            {
                next++;
            }
        }
        return next == wanted.Length - 1;
    }

    static void Find(Transform transform, string path, string name, List<string> paths, List<Button> buttons)
    {
        if (!transform.gameObject.activeInHierarchy || IsHidden(transform))
        {
            return;
        }
        path = path.Length == 0 ? transform.name : path + "/" + transform.name;
        Button button = transform.GetComponent<Button>();
        if (button != null && IsNamed(path, name))
        {
            paths.Add(path);
            buttons.Add(button);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            Find(transform.GetChild(i), path, name, paths, buttons);
        }
    }
}
