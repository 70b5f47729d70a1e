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

    /// <summary>
    /// Runs frames until the condition holds; fails after that many seconds of game time.
    /// </summary>
    public Play Until(Func<bool> condition, float seconds = 60f)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < seconds * 60, "still waiting after " + seconds + " s");
            Engine.Frame();
        }
        return this;
    }

    public GenericCharacterStateController Leader
    {
        get { return Get<GenericCharacterStateController>(); }
    }

    /// <summary>
    /// After the delay between shots, drags on the left of the screen so that the arrow meets the target where it
    /// will be. The arrow flies opposite to the drag, at the drag's length times the character's force multiplier.
    /// </summary>
    public Play ShootAt(GameObject target, float speed = 20f)
    {
        GamePlayVariables variables = GamePlayVariables.Instance;
        // The bow can be drawn again once the character's delay between shots is over.
        Do("wait " + GamePlayVariables.Instance.minDelayBetweenShots);
        Vector3 start = target.transform.position;
        Engine.Frame();
        float targetSpeed = (target.transform.position.x - start.x) * 60f / Mathf.Max(variables.CurrentBulletTimeCoef, 0.01f);
        Vector3 launch = Leader.transform.position + new Vector3(0.5f, 0.7f, 0f);
        float gravity = ArcherArrowCustomPhysic.GRAVITY * variables.projectileGravityMultiplier;
        float flightTime = 0f, angle = 0f;
        for (int i = 0; i < 5; i++)
        {
            // The arrow leaves on the third frame from now.
            Vector3 aim = target.transform.position - launch + Vector3.right * targetSpeed * (flightTime + 3f / 60f);
            float v2 = speed * speed;
            angle = (float)Math.Atan((v2 - Math.Sqrt(v2 * v2 - gravity * (gravity * aim.x * aim.x + 2 * aim.y * v2))) / (gravity * aim.x));
            flightTime = aim.x / (speed * Mathf.Cos(angle));
        }
        string end = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}",
            300 - speed * Mathf.Cos(angle) / variables.forceMultiplier.x, 500 - speed * Mathf.Sin(angle) / variables.forceMultiplier.y);
        return Do("down 300 500", "move " + end, "up " + end);
    }

    /// <summary>
    /// Waits for the first bird in reach and shoots it dead.
    /// </summary>
    public Play HitABird()
    {
        EnemyOnDamage bird = null;
        Until(() => (bird = Array.Find(UnityEngine.Object.FindObjectsOfType<EnemyOnDamage>(), b => b.transform.position.x < 9f)) != null);
        return ShootAt(bird.gameObject).Until(() => bird.IsDead, 2f);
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
