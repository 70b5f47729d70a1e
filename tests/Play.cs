using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started as the host starts it, on its own PlayerPrefs file, played with the host's commands. Disposing it
/// fails the test when the game logged an exception.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly string PrefsFile = Path.GetTempFileName();
    public readonly List<string> Log = new List<string>();
    private readonly List<string> _exceptions = new List<string>();

    public Play(string prefs = "TUTORIAL_ALREADY_SEEN_PREF=1\n", SystemLanguage language = SystemLanguage.English)
    {
        Engine.Reset();
        File.WriteAllText(PrefsFile, prefs);
        PlayerPrefs.FilePath = PrefsFile;
        Application.systemLanguage = language;
        Application.logMessageReceived += Record;
        GameScene.Register();
        SceneManager.LoadScene(GameScene.Name);
        Engine.Frame();
    }

    /// <summary>
    /// Runs host commands, as typed by the player.
    /// </summary>
    public Play Do(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
        return this;
    }

    /// <summary>
    /// From the menu to a run: the long intro ends, then the start button.
    /// </summary>
    public Play StartRun()
    {
        return Do("wait 4.5", "click StartButton", "wait 0.5");
    }

    /// <summary>
    /// What the host's `screen` command prints.
    /// </summary>
    public string Screen()
    {
        TextWriter console = Console.Out;
        StringWriter screen = new StringWriter();
        Console.SetOut(screen);
        try
        {
            Program.PrintScreen();
        }
        finally
        {
            Console.SetOut(console);
        }
        return screen.ToString();
    }

    public string Text(string name)
    {
        GameObject go = GameObject.Find(name);
        return go != null && go.GetComponent<Text>().enabled ? go.GetComponent<Text>().text : null;
    }

    public T Get<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public string Prefs
    {
        get { return File.ReadAllText(PrefsFile); }
    }

    private void Record(string message, string stackTrace, LogType type)
    {
        Log.Add(message);
        if (type == LogType.Exception)
            _exceptions.Add(message);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Record;
        Engine.Reset();
        File.Delete(PrefsFile);
        Assert.Empty(_exceptions);
    }
}
