// Stand-in for UnityEngine's static services (Time, Input, Screen, Application, Debug, LayerMask, Cursor,
// QualitySettings) and attributes: plain values for the console host.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine;

public static class Time
{
    /// <summary>
    /// Assumes a fixed 60 frames per second, so timeScale 0.5 gives 1/120 s; Unity reports the
    /// measured length of the last frame.
    /// </summary>
    public static float deltaTime => Engine.timeScale / 60f;
    public static float unscaledDeltaTime => 1f / 60f;
    public static float time => (float)Engine.time;
    public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = Math.Max(0f, value); }
}

public enum KeyCode
{
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow
}

public static class Input
{
    static HashSet<KeyCode> down = new(), up = new();
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    // (SI) down during the next frame, up during the frame after it.
    public static void Press(KeyCode key) => down.Add(key);
    internal static void EndFrame() { up = down; down = new HashSet<KeyCode>(); }
    internal static void Clear() { down.Clear(); up.Clear(); }
}

public static class Screen
{
    /// <summary>
    /// Fixed at 1920×1080 here whatever the window; Unity reports the real screen or window size.
    /// </summary>
    public static int width => 1920;
    public static int height => 1080;
    public static int sleepTimeout { get; set; } = -2; // Unity's SystemSetting
}
public static class SleepTimeout { public const int NeverSleep = -1; }
public static class Cursor { public static bool visible { get; set; } = true; }
public static class QualitySettings { public static int vSyncCount { get; set; } = 1; }

public enum SystemLanguage
{
    Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
    Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
    Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
    Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
}
public enum LogType { Error, Assert, Warning, Log, Exception }

public static class Application
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    public static event LogCallback logMessageReceived;
    public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English; // settable (SI)
    public static int targetFrameRate { get; set; } = -1;
    public static void Quit() => Engine.QuitRequested = true;
    internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
}

// Each call writes one line to Console.Out and raises Application.logMessageReceived.
public static class Debug
{
    public static void Log(object message) => Write(Text(message), "", LogType.Log);
    public static void LogWarning(object message) => Write("Warning: " + Text(message), "", LogType.Warning);
    internal static void LogError(object message) => Write("Error: " + Text(message), "", LogType.Error);
    internal static void LogException(Exception e) => Write("Exception: " + e.GetType().Name + ": " + e.Message + GameFrame(e), e.StackTrace ?? "", LogType.Exception);
    static string Text(object message) => message?.ToString() ?? "Null";
    static void Write(string line, string stackTrace, LogType type)
    {
        line = line.Replace("\r", "").Replace("\n", " ");
        Console.Out.WriteLine(line);
        // Handlers get the prefixed, single-line text; Unity passes the message as logged, without
        // a level prefix and with its line breaks.
        Application.Raise(line, stackTrace, type);
    }
    // The first stack frame outside this stand-in and the .NET libraries.
    static string GameFrame(Exception e)
    {
        foreach (var f in new StackTrace(e, true).GetFrames())
        {
            var m = f.GetMethod();
            var asm = m?.DeclaringType?.Assembly;
            if (asm == null || asm == typeof(Debug).Assembly || asm == typeof(object).Assembly || asm.GetName().Name.StartsWith("System")) continue;
            var file = f.GetFileName();
            return " (at " + m.DeclaringType.Name + "." + m.Name + (file != null ? " " + Path.GetFileName(file) + ":" + f.GetFileLineNumber() : "") + ")";
        }
        return "";
    }
}

// Layer names are numbered in order of first use from 8; "Default" is 0.
public struct LayerMask
{
    static readonly List<string> names = new();
    public static int NameToLayer(string layerName)
    {
        if (layerName == "Default") return 0;
        if (!names.Contains(layerName)) names.Add(layerName);
        // An unknown name gets a number here, where Unity returns -1. The first new name, say
        // "Enemy", is 8, a second new name is 9, and "Enemy" again is 8.
        return 8 + names.IndexOf(layerName);
    }
}

public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
