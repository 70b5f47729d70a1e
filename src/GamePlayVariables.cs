/*
 * A single scene-surviving object that holds the tuning read across the game through Instance:
 * debug switches, game flow flags, world scrolling and bullet time, touch damping, per-character
 * shooting and jump values, scoring multipliers and steps, camera smoothing and shop prices. The
 * hidden "Current character" fields start empty and have to be filled before play.
 * GenericCharacterStateController evaluates JumpVerticalForceOverTimeCurve on every jumping frame.
 * Instance is set in Awake, so scripts that read it earlier get null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tuning values of the whole game, kept across scene loads. The shop levels and counts live in PlayerPrefs under
/// ScoringModel's keys; everything else is per session.
/// </summary>
public class GamePlayVariables : MonoBehaviour
{
    public static GamePlayVariables Instance;

    [Header("Debug")]
    public bool debugMode = false;
    public bool resetAllPlayerPrefAtStart = false;
    /// <summary>
    /// Read in TakeDamage: outside the tutorial a hit is ignored while this is on, but tutorial
    /// hits still stop the character.
    /// </summary>
    public bool invincible = false;
    /// <summary>
    /// Only scales runTime here. With 2, one second of Time.deltaTime adds two seconds to runTime.
    /// </summary>
    public float timeScale = 1;
    public int startCoin = 0;
    public bool ICloudSyncEnable = false;

    [Header("Game flow")]
    public bool playTutoOnlyOnce = true;
    [HideInInspector] public bool TutorialAlreadySeen;
    [HideInInspector] public bool ForceTutorialDisplay;
    [HideInInspector] public bool QuickStartOnLoad;
    [HideInInspector] public bool IsGameStarted;
    [HideInInspector] public bool PlayerAlreadyPlayedThisGame;
    [HideInInspector] public int deathCount;
    [HideInInspector] public int pubReviveCount;
    [HideInInspector] public float runTime;
    public float runTimeMinimumToVideo = 10f;
    [HideInInspector] public int lastPlayerCharacterIndex = 0;
    [HideInInspector] public int CharacterToUnlockIndex;
    public int[] ObjToUnlocks = { 0, 2, 4, -1 };

    [Header("World")]
    [HideInInspector] public bool WorldIsMoving;
    public float WorldSpeed = 6f;
    public Vector3 WorldMoveDirection = Vector3.left;
    /// <summary>
    /// Multiplies Time.deltaTime in the jump and bird hover updates. At 1 they move at normal
    /// speed; at 0.4 they cover 40% of the distance per frame.
    /// </summary>
    [HideInInspector] public float CurrentBulletTimeCoef = 1f;
    public float BulletTimePowerUpTimeScaleFactor = 0.4f;

    [Header("Touch")]
    public float deadZoneDistance = 0.05f;
    public float touchLerpDamping = 0.5f;
    /// <summary>
    /// Linear from (0, 0.2) to (100, 1), so a touch speed of 50 evaluates to 0.6.
    /// </summary>
    public AnimationCurve LerpDampValueFromTouchSpeedCurve = AnimationCurve.Linear(0f, 0.2f, 100f, 1f);

    [Header("Current character")]
    [HideInInspector] public float minDelayBetweenShots;
    [HideInInspector] public Vector2 forceMultiplier;
    [HideInInspector] public float maxBowForce;
    [HideInInspector] public float projectileGravityMultiplier;
    /// <summary>
    /// A vertical speed in units per second, sampled each jumping frame. The character rises while
    /// the value is positive and lands once it is negative and back at its ground height.
    /// </summary>
    [HideInInspector] public AnimationCurve JumpVerticalForceOverTimeCurve;

    [Header("Nott")]
    public float nottMinDelayBetweenShots = 0.3f;
    public Vector2 nottForceMultiplier = new Vector2(0.1f, 0.1f);
    public float nottMaxBowForce = 25f;
    public float nottProjectileGravityMultiplier = 1f;
    /// <summary>
    /// Keys with flat tangents that are symmetric about 0.35 s, so on flat ground a jump rises and
    /// comes back down in about 0.7 s.
    /// </summary>
    public AnimationCurve nottJumpVerticalForceOverTimeCurve = new AnimationCurve(new Keyframe(0f, 10f), new Keyframe(0.35f, 0f), new Keyframe(0.7f, -10f));

    [Header("Crossbow")]
    public float crossbowMinDelayBetweenShots = 0.6f;
    public Vector2 crossbowForceMultiplier = new Vector2(0.14f, 0.12f);
    public float crossbowMaxBowForce = 30f;
    public float crossbowProjectileGravityMultiplier = 0.7f;
    public AnimationCurve crossbowJumpVerticalForceOverTimeCurve = new AnimationCurve(new Keyframe(0f, 9f), new Keyframe(0.35f, 0f), new Keyframe(0.7f, -9f));

    [Header("Berserk")]
    public float berserkMinDelayBetweenShots = 0.4f;
    public Vector2 berserkForceMultiplier = new Vector2(0.09f, 0.09f);
    public float berserkMaxBowForce = 22f;
    public float berserkProjectileGravityMultiplier = 1.2f;
    public AnimationCurve berserkJumpVerticalForceOverTimeCurve = new AnimationCurve(new Keyframe(0f, 12f), new Keyframe(0.35f, 0f), new Keyframe(0.7f, -12f));

    [Header("Old man")]
    public float oldManMinDelayBetweenShots = 0.2f;
    public Vector2 oldManForceMultiplier = new Vector2(0.1f, 0.1f);
    public float oldManMaxBowForce = 25f;
    public float oldManProjectileGravityMultiplier = 1f;
    /// <summary>
    /// Keys spread over 0.8 s instead of 0.7 s, and at 8 instead of 10, give a longer, lower jump
    /// than Nott's.
    /// </summary>
    public AnimationCurve oldManJumpVerticalForceOverTimeCurve = new AnimationCurve(new Keyframe(0f, 8f), new Keyframe(0.4f, 0f), new Keyframe(0.8f, -8f));

    [Header("Power-ups")]
    public int MultipleShotPowerUpNbAdditionalShots = 2;
    public float MultipleShotPowerUpDeltaAngle = 10f;

    [Header("Scoring")]
    public float scoreOnTimeTic = 0.5f;
    public float comboFactor = 0.1f;
    public List<int> comboLevels = new List<int> { 0, 3, 6, 10 };
    public float quickShotMultiplier = 1.5f;
    public float backwardshotMultiplier = 2f;
    public float jumpshotMultiplier = 1.5f;
    public float[] longshotDistanceSteps = { 0f, 4f, 10f };
    public float[] longshotMultipliers = { 1.5f, 1f, 2f };
    public List<int> scoringSteps = new List<int> { 0, 100, 200, 400 };
    /// <summary>
    /// Scales for the feedback text; z stays 1 so only width and height grow.
    /// </summary>
    public Vector3[] feedbackSizes = { Vector3.one, new Vector3(1.2f, 1.2f, 1f), new Vector3(1.4f, 1.4f, 1f), new Vector3(1.6f, 1.6f, 1f) };
    public Vector3 scoringFeedbackOffset = new Vector3(0f, 1f, 0f);
    public Color feedbackColor = Color.white;
    public Color feedbackHeadshotColor = new Color(1f, 0.8f, 0.2f);
    public Color feedbackDarkZoneColor = new Color(0.6f, 0.6f, 1f);
    public Color objectiveColor = new Color(0.4f, 1f, 0.4f);

    [Header("Camera")]
    public float softLerpSmoothForTargetFollowing = 2f;

    [Header("Shop")]
    public int[] tntUpgradePrices = { 100, 250, 500 };
    public int[] tripleUpgradePrices = { 150, 300, 600 };
    public int[] guideUpgradePrices = { 100, 200, 400 };
    public int bootsPrice = 50;
    public int hookPrice = 50;
    public int rewardedVideoEarnCoin = 100;

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install reads level 0 and count 0
    /// for each of these five properties. Setters write at once, but PlayerPrefs reaches disk only
    /// on Save or on quit.
    /// </summary>
    public int TntLvl
    {
        get { return PlayerPrefs.GetInt(ScoringModel.TNT_SHOP_LVL); }
        set { PlayerPrefs.SetInt(ScoringModel.TNT_SHOP_LVL, value); }
    }
    public int MultipleLvl
    {
        get { return PlayerPrefs.GetInt(ScoringModel.MULTIPLE_SHOP_LVL); }
        set { PlayerPrefs.SetInt(ScoringModel.MULTIPLE_SHOP_LVL, value); }
    }
    public int GuideLvl
    {
        get { return PlayerPrefs.GetInt(ScoringModel.GUIDE_SHOP_LVL); }
        set { PlayerPrefs.SetInt(ScoringModel.GUIDE_SHOP_LVL, value); }
    }
    public int BootsCount
    {
        get { return PlayerPrefs.GetInt(ScoringModel.BOOTS_COUNT); }
        set { PlayerPrefs.SetInt(ScoringModel.BOOTS_COUNT, value); }
    }
    public int HookCount
    {
        get { return PlayerPrefs.GetInt(ScoringModel.HOOK_COUNT); }
        set { PlayerPrefs.SetInt(ScoringModel.HOOK_COUNT, value); }
    }

    void Awake()
    {
        // The first instance survives scene loads; the copy a reloaded scene brings is dropped.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            // Destroy removes the whole duplicate GameObject, along with any other components on
            // it.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Nothing in this class resets runTime; Update only adds to it.
    /// </summary>
    void Update()
    {
        // Paused runs have a zero time scale, so the run time only grows while playing.
        if (IsGameStarted)
            runTime += Time.deltaTime * timeScale;
    }
}
