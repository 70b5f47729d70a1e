using UnityEngine;

/// <summary>
/// Small helpers shared by the scripts.
/// </summary>
public static class GlobalTools
{
    /// <summary>
    /// Turns a screen position of the device into the game's landscape screen position (x right, y up).
    /// </summary>
    public static Vector3 Rotate(Vector2 screenPosition)
    {
        return new Vector3(screenPosition.x, screenPosition.y, 0f);
    }
}
