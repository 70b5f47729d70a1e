using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How well the player is doing: points gained over the run give a level, which makes the world harder.
/// </summary>
public class PerformanceLevel : MonoBehaviour
{
    [HideInInspector]
    public IntUnityEvent CurrentPerformanceLevelUpdatedEvent = new IntUnityEvent();

    // Points needed for each level, ascending; level 0 starts at 0.
    [SerializeField]
    private List<int> levelThresholds = new List<int> { 0, 40, 100, 200, 350 };

    private int points;

    public int CurrentPerformanceLevel { get; private set; }

    public void AddOrSubstractPoints(int amount)
    {
        points = Mathf.Max(0, points + amount);

        int level = 0;
        for (int i = 0; i < levelThresholds.Count; i++)
        {
            if (points >= levelThresholds[i])
                level = i;
        }
        if (level != CurrentPerformanceLevel)
            SetLevel(level);
    }

    public void ForcedChangeCurrentLevel(int level)
    {
        level = Mathf.Clamp(level, 0, levelThresholds.Count - 1);
        points = levelThresholds[level];
        SetLevel(level);
    }

    private void SetLevel(int level)
    {
        CurrentPerformanceLevel = level;
        CurrentPerformanceLevelUpdatedEvent.Invoke(level);
    }
}
