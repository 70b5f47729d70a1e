// Stand-in for the native iCloud key-value store: kept in memory; Synchronize prints one line.
using System.Collections.Generic;
using UnityEngine;

public static class iCloudKeyValueStore
{
    private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

    public static void SetInt(string key, int value) { values[key] = value; }

    public static void Clear() { values.Clear(); }

    public static void Synchronize()
    {
        Debug.Log("[icloud] synchronized " + values.Count + " keys");
    }
}
