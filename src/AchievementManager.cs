/*
 * Keeps one AchievementManager alive across scene loads and forwards achievement progress to the
 * social platform. Progress is converted to a percentage capped at 100 and sent only for a
 * signed-in user, and a failed report is logged only in debug mode.
 */
using UnityEngine;

/// <summary>
/// Reports achievement progress to the platform's game service, when the player is signed in.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Each member's name is sent as the achievement id, so renaming a member changes what gets
    /// reported.
    /// </summary>
    public enum achievementID
    {
        die_time_lvl1,
        die_time_lvl2,
        every_kind_shot,
        group_kill,
        kill_run_lvl1,
        kill_run_lvl2,
        reach_close_shot_lvl1,
        reach_close_shot_lvl2,
        reach_combo_lvl1,
        reach_combo_lvl2,
        reach_combo_lvl3,
        reach_head_shot_lvl1,
        reach_head_shot_lvl2,
        reach_jump_shot_lvl1,
        reach_jump_shot_lvl2,
        reach_long_lvl1,
        reach_long_lvl2,
        reach_reverse_lvl1,
        reach_reverse_lvl2,
        reach_total_kill_lvl1,
        reach_total_kill_lvl2,
        score_arrow_lvl1,
        score_reach_1000,
        score_reach_lvl2,
        score_reach_lvl3
    }

    public static AchievementManager Instance;

    void Awake()
    {
        // The first instance is kept for the whole session; any later copy, such as one in a
        // reloaded scene, destroys its own object.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Reports progress / target as a percentage, at most 100.
    /// </summary>
    public void ReportAchievementProgress(achievementID id, int progress, int target)
    {
        if (!Social.localUser.authenticated)
            return;

        // For example, 3 of 4 gives 75, and 6 of 4 is capped at 100.
        double percent = System.Math.Min(100.0, progress * 100.0 / target);
        Social.ReportProgress(id.ToString(), percent, success =>
        {
            if (!success && GamePlayVariables.Instance.debugMode)
                Debug.Log("Failed to report achievement " + id);
        });
    }
}
