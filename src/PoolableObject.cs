/*
 * Carries a single enum tag per pooled object. The same enum also serves as a kind key elsewhere,
 * for instance for the power-up timers in PowerUpsModel.
 */
using UnityEngine;

/// <summary>
/// Marks an object that a pool can hand out; PrefabType names its prefab.
/// </summary>
public class PoolableObject : MonoBehaviour
{
    /// <summary>
    /// Unity stores enum fields by their number, so inserting a value anywhere but the end shifts
    /// the meaning of values already saved.
    /// </summary>
    public enum Types
    {
        Viking_Nott,
        Viking_Crossbow,
        Viking_Berserk,
        Viking_OldMan,
        Arrow,
        Coin,
        Enemy_Flying_Bird,
        PowerUp_BulletTime,
        PowerUp_MultipleShot,
        PowerUp_TNT,
        PowerUp_Guide,
        UI_pointsFeedback,
        ScoringBonusPointsFeedback,
        GroupKill_Feedback,
        SFX_arrowLaunch,
        SFX_arrowLaunch_flame,
        SFX_bonus_get,
        SFX_bulletTime_Intro,
        SFX_bulletTime_Outro,
        SFX_groupKill_Success,
        SFX_playerDeath,
        SFX_shot_head,
        Brick_Tutorial_00,
        Brick_Empty,
        Brick_Birds,
        Brick_Spike,
        Brick_BulletTime,
        Brick_MultipleShot,
        Brick_TNT,
        Brick_Guide,
        Brick_Dark,
        Brick_LevelEnd
    }

    public Types PrefabType;
}
