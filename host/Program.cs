/*
 * Runs the game headless as a scripted player. Main picks the system language from the arguments,
 * loads the game scene and runs one frame, then reads lines until input ends or the game asks to
 * quit. Execute maps each line to a simulated touch, key, button click, ad result, alert answer or
 * focus change, then advances frames so the game reacts before the next line. PrintScreen writes
 * what a player could see as text, so a transcript of commands and screens can be compared run to
 * run.
 */
using System;
using System.Globalization;
using Lean;
using PaperPlaneTools;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The console host: plays the part of the Unity player. It loads the game scene, runs frames (60 per second of game
/// time) and reads one command a line from the terminal or from a file piped in.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Stops one short of the end so args[i + 1] always exists; a trailing flag with no value
        // is ignored, and when the flag repeats the last value wins.
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--system-language")
                Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1], true);
        }

        GameScene.Register();
        SceneManager.LoadScene(GameScene.Name);
        // One frame lets the scene's objects start before any command reaches them.
        Engine.Frame();

        string line;
        // The quit flag is checked before reading, so no further line is consumed once the game
        // has asked to stop.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Piped commands are not shown by the terminal, so they are echoed to keep each
            // command next to the output it caused.
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            if (!Execute(line))
                break;
        }
        return 0;
    }

    /// <summary>
    /// Runs one typed command; false when the host must end.
    /// </summary>
    public static bool Execute(string line)
    {
        // Runs of spaces collapse, so "tap  10   20" reads as three words.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        try
        {
            // A missing argument throws IndexOutOfRangeException, a bad number FormatException and
            // an unknown enum name ArgumentException; all three are reported below as a bad
            // command without stopping the host.
            switch (words[0])
            {
                case "wait":
                    Engine.Run(Number(words[1]));
                    break;
                case "down":
                    LeanTouch.SimulateDown(Finger(words), Position(words));
                    Engine.Frame();
                    break;
                case "move":
                    LeanTouch.SimulateMove(Finger(words), Position(words));
                    Engine.Frame();
                    break;
                case "up":
                    LeanTouch.SimulateUp(Finger(words), Position(words));
                    Engine.Frame();
                    break;
                // Always finger 0, pressed and released at the same point with a frame after each
                // step.
                case "tap":
                    LeanTouch.SimulateDown(0, Position(words));
                    Engine.Frame();
                    LeanTouch.SimulateUp(0, Position(words));
                    Engine.Frame();
                    break;
                case "key":
                    // The key is down for one frame and seen released the next one.
                    Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Engine.Frame();
                    Engine.Frame();
                    break;
                case "click":
                    Click(words[1]);
                    Engine.Frame();
                    break;
                case "ad":
                    Advertisement.EndShow((ShowResult)Enum.Parse(typeof(ShowResult), words[1], true));
                    Engine.Frame();
                    break;
                case "alert":
                    Alert.Answer(words[1] == "positive");
                    Engine.Frame();
                    break;
                case "focus":
                    Engine.ApplicationPause(words[1] == "lost");
                    Engine.Frame();
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            Console.WriteLine("bad command: " + line);
        }
        // A command such as a click can make the game request a quit, which also ends the host.
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// Clicks the Button of the active object of that name, if it is enabled and interactable.
    /// </summary>
    public static bool Click(string name)
    {
        // FindObjectsOfType only returns active objects, and the first enabled, interactable
        // button with that name is the one invoked.
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.name == name && button.enabled && button.interactable)
            {
                button.onClick.Invoke();
                return true;
            }
        }
        Console.WriteLine("no button to click: " + name);
        return false;
    }

    /// <summary>
    /// The renderer stand-in: visible texts, usable buttons, and the sprites in the main camera's view in screen
    /// pixels.
    /// </summary>
    public static void PrintScreen()
    {
        Console.WriteLine("--- screen ---");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Newlines become " | " so each text stays on one output line.
            if (text.enabled && text.color.a > 0 && text.renderAlpha > 0 && !string.IsNullOrEmpty(text.text))
                Console.WriteLine(text.name + ": " + text.text.Replace("\n", " | "));
        }
        foreach (TextMesh textMesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
        {
            if (!string.IsNullOrEmpty(textMesh.text))
                Console.WriteLine(textMesh.name + ": " + textMesh.text);
        }
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.enabled && button.interactable)
                Console.WriteLine("[" + button.name + "]");
        }
        Camera camera = Camera.main;
        if (camera == null)
            return;
        Vector3 cameraPosition = camera.transform.position;
        // The view rectangle matches an orthographic camera: with size 5 and aspect 1.6 it is 16
        // by 10 world units around the camera. Its depth is float.MaxValue and sprite centres are
        // moved to z 0, so only x and y decide visibility.
        Bounds view = new Bounds(new Vector3(cameraPosition.x, cameraPosition.y, 0f),
            new Vector3(2 * camera.orthographicSize * camera.aspect, 2 * camera.orthographicSize, float.MaxValue));
        foreach (SpriteRenderer sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            Bounds bounds = sprite.bounds;
            bounds.center = new Vector3(bounds.center.x, bounds.center.y, 0f);
            if (sprite.enabled && sprite.sprite != null && sprite.color.a > 0 && view.Intersects(bounds))
            {
                Vector3 screenPosition = camera.WorldToScreenPoint(sprite.transform.position);
                // Positions are rounded to whole pixels in invariant culture so output does not
                // depend on the machine's locale.
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} @ ({1:0}, {2:0})", sprite.name, screenPosition.x, screenPosition.y));
            }
        }
    }

    private static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same on every machine.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static Vector2 Position(string[] words)
    {
        return new Vector2(Number(words[1]), Number(words[2]));
    }

    private static int Finger(string[] words)
    {
        // The optional fourth word selects the finger: "down 100 200 1" presses finger 1 at (100,
        // 200), and without it finger 0 is used.
        return words.Length > 3 ? int.Parse(words[3], CultureInfo.InvariantCulture) : 0;
    }
}
