/*
 * Reads commands from standard input, one per line, echoes each after "> " and turns it into
 * engine input. Key presses and clicks set their input and then run exactly one frame, so the
 * scripts see that input in that frame. "wait" runs frames for a span and then prints the players,
 * level and loader state, while "play", "quit" and "load" call the menu and loader scripts
 * directly. Main registers the two scenes through Load before the first command is read. The loop
 * ends at the end of input or once Application.quitting is raised.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine's part. It registers the scenes, runs the frames at 60 a second and
/// turns the commands read from standard input, one a line, into key presses, clicks and the menu's
/// buttons.
/// </summary>
public static class Program
{
    public const float FrameTime = 1f / 60f;

    private static bool quit;

    public static void Main()
    {
        // Only checked between commands, so the command that raises quitting still finishes before
        // the loop stops.
        Application.quitting += () => quit = true;
        Load(Scenes.Menu, Scenes.Level);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Execute(line.Trim());
        }
    }

    /// <summary>Registers the project's layer and the build list, then loads and runs scene 0.</summary>
    public static void Load(params Action[] scenes)
    {
        // Scenes.MakeCube looks this layer up by name, so it has to exist before a scene is built;
        // the check keeps a second Load from adding it twice.
        if (LayerMask.NameToLayer("Traversable") < 0)
            LayerMask.layerNames.Add("Traversable");
        SceneManager.buildList.Clear();
        SceneManager.buildList.AddRange(scenes);
        SceneManager.LoadScene(0);
        // This frame performs the pending load and starts the new scene's scripts, so the first
        // command already meets a built scene.
        PlayerLoop.RunFrame(FrameTime);
    }

    public static void Run(float seconds)
    {
        // The span is rounded to whole frames: 0.5 s gives 30 frames, while 0.008 s gives 0.48,
        // which rounds to 0, so no frame runs. A negative span also runs none.
        for (var frame = 0; frame < Math.Round(seconds / FrameTime); frame++)
            PlayerLoop.RunFrame(FrameTime);
    }

    public static void Execute(string line)
    {
        // Repeated spaces are dropped, so "wait   2" still parses. Any words after the second are
        // ignored.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var argument = words.Length > 1 ? words[1] : "";
        try
        {
            // A blank line becomes "" and falls through to the unknown-command message.
            switch (words.Length == 0 ? "" : words[0])
            {
                case "click":
                    Click(argument);
                    break;
                // Enum.TryParse also accepts numbers such as "3", so the letter test keeps only
                // key names. Because && short-circuits, argument[0] is never read when parsing
                // fails, for example on an empty argument.
                case "key" when Enum.TryParse(argument, true, out KeyCode key) && char.IsLetter(argument[0]):
                    Input.PressKey(key);
                    PlayerLoop.RunFrame(FrameTime);
                    break;
                // The invariant culture makes "0.5" parse whatever the machine's locale is. An
                // unparsable span falls through to default.
                case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                    Run(seconds);
                    PrintState();
                    break;
                case "play":
                    // Find has already reported a missing object, so the ?. just skips the call,
                    // for example "play" while the level scene is loaded.
                    Find<MainMenu>("Menu")?.PlayGame();
                    break;
                case "quit":
                    Find<MainMenu>("Menu")?.Quit();
                    break;
                case "load" when int.TryParse(argument, out var index):
                    Find<LevelLoader>("Loader")?.LoadLevel(index);
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    break;
            }
        }
        catch (Exception e)
        {
            // A failing command is only logged, and the loop goes on to the next line.
            Debug.LogException(e);
        }
    }

    /// <summary>The left button goes down for one frame where the object shows through the main camera.</summary>
    private static void Click(string name)
    {
        // Every object has a Transform, so a null here means no active object has that name.
        var target = Find<Transform>(name);
        if (!target)
            return;
        if (!Camera.main)
        {
            Console.WriteLine("No main camera in the scene.");
            return;
        }

        // The object's world position is projected to screen coordinates, so a ray cast back from
        // that point passes through it.
        Input.Click(Camera.main.WorldToScreenPoint(target.position));
        PlayerLoop.RunFrame(FrameTime);
    }

    private static T Find<T>(string name) where T : Component
    {
        // On a miss the message is printed here, and callers get null back.
        var found = GameObject.Find(name);
        if (!found)
            Console.WriteLine("No object named '" + name + "' in the scene.");
        return found ? found.GetComponent<T>() : null;
    }

    private static void PrintState()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex);
        foreach (var player in GameObject.FindGameObjectsWithTag("Player"))
            Console.WriteLine("  " + player.name + " on " + player.GetComponent<PlayerMotor>().currCube.name + " at " +
                              player.transform.position);
        // This needs the level and an object tagged GameManager, so the line appears only in the
        // level scene. The 0.## format prints an angle read back as 89.99999 as 90.
        var level = GameObject.FindGameObjectWithTag("Level");
        if (level)
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "  level Y angle {0:0.##}, colour {1}, {2} station(s) unchecked, {3:F1} s left",
                level.transform.eulerAngles.y, GameManager.color, GameManager.stationsNumberUnchecked,
                GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().timeRemaining));
        var test = GameObject.Find("Test");
        if (test)
            Console.WriteLine("  Test at " + test.transform.position);
        var loader = GameObject.Find("Loader")?.GetComponent<LevelLoader>();
        // The loader exists only in the menu scene, and its line appears only while the loading
        // screen is shown.
        if (loader && loader.LoadingScreen.activeSelf)
            Console.WriteLine("  loading " + loader.ProgressText.text);
    }
}
