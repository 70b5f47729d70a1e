using UnityEngine;

public static class TrigonometryHelpers
{
    /// <summary>
    /// The vector of the given length pointing at the given angle in degrees (0 = right, counter-clockwise).
    /// </summary>
    public static Vector3 CalculateVectorFromAngleAndDistance(float angle, float distance)
    {
        float radians = angle * Mathf.Deg2Rad;
        return new Vector3(Mathf.Cos(radians) * distance, Mathf.Sin(radians) * distance, 0f);
    }
}
