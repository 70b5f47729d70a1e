// Stand-in for UnityEngine.PlayerPrefs: key=value lines in a text file, loaded lazily, rewritten on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class PlayerPrefs
{
    static string filePath = "playerprefs.txt";
    static Dictionary<string, string> cache;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // (SI) where the prefs live; setting it drops the cache.
    public static string FilePath { get => filePath; set { filePath = value; cache = null; } }
    internal static void Drop() => cache = null;

    static Dictionary<string, string> Prefs
    {
        get
        {
            if (cache != null) return cache;
            cache = new Dictionary<string, string>();
            if (File.Exists(filePath))
                foreach (var line in File.ReadAllLines(filePath))
                {
                    int eq = line.IndexOf('='); // split on the first '='; keys are not trimmed
                    if (eq >= 0) cache[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            return cache;
        }
    }
    static void Set(string key, string value) { Prefs[key] = value; Save(); }

    public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var s) && int.TryParse(s, NumberStyles.Integer, Inv, out var v) ? v : defaultValue;
    public static void SetInt(string key, int value) => Set(key, value.ToString(Inv));
    public static bool HasKey(string key) => Prefs.ContainsKey(key);
    public static void DeleteAll() { Prefs.Clear(); Save(); }
    internal static void Save() => File.WriteAllLines(filePath, Prefs.Select(p => p.Key + "=" + p.Value));
}
