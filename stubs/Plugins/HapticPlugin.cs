// Stand-in for the native haptic-feedback plug-in: prints the vibration asked for.
using UnityEngine;

public static class HapticPlugin
{
    public enum Type { Light }

    public static void PrepareAndPlay(Type type)
    {
        Debug.Log("[haptic] " + type);
    }
}
