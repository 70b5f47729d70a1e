/*
 * Copies a fixed set of PlayerPrefs integers to the iCloud key-value store, writes a given best
 * score, or wipes both stores. Each of these calls ends with Synchronize.
 */
using UnityEngine;

/// <summary>
/// Copies the player's totals, bests and coins to the iCloud key-value store.
/// </summary>
public static class iCloudTools
{
    private static readonly string[] SAVED_KEYS =
    {
        ScoringModel.PLAYER_PREF_BEST_SCORE_KEY, ScoringModel.PLAYER_PREF_TOTAL_SCORE_KEY,
        ScoringModel.PLAYER_PREF_BEST_COMBO_KEY, ScoringModel.PLAYER_PREF_BEST_DISTANCE_KEY,
        ScoringModel.PLAYER_PREF_BEST_RUN_KILL, ScoringModel.PLAYER_PREF_BEST_RUN_HEAD,
        ScoringModel.PLAYER_PREF_BEST_RUN_SPECIAL, ScoringModel.PLAYER_PREF_BEST_RUN_DISTANCE,
        ScoringModel.PLAYER_PREF_BEST_RUN_COMBO, ScoringModel.PLAYER_PREF_TOT_KILL_KEY,
        ScoringModel.PLAYER_PREF_TOT_DEATH_KEY, ScoringModel.PLAYER_PREF_TOT_COINS
    };

    public static void ResetPlayerPrefs()
    {
        // This deletes every local pref, not only the keys in SAVED_KEYS.
        PlayerPrefs.DeleteAll();
        iCloudKeyValueStore.Clear();
        iCloudKeyValueStore.Synchronize();
    }

    public static void SaveInCloud()
    {
        // A key that is absent from PlayerPrefs is written as 0, which is GetInt's default.
        foreach (string key in SAVED_KEYS)
            iCloudKeyValueStore.SetInt(key, PlayerPrefs.GetInt(key));
        iCloudKeyValueStore.Synchronize();
    }

    public static void SaveScoreOnTheCloud(int score)
    {
        // The score is written as the best score without being compared to the stored best.
        iCloudKeyValueStore.SetInt(ScoringModel.PLAYER_PREF_BEST_SCORE_KEY, score);
        iCloudKeyValueStore.Synchronize();
    }
}
