using UnityEngine;

/// <summary>
/// Readies a brick taken from a pool: everything it holds is active again and its enemies alive.
/// </summary>
public class BrickFactory
{
    public void InitBrickContent(GameObject brick)
    {
        foreach (Transform child in brick.GetComponentsInChildren<Transform>(true))
            child.gameObject.SetActive(true);
    }
}
