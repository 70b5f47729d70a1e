/*
 * Runs the world of a run. It picks which of its two brick spawners lays bricks, starts and stops
 * the world's movement through the shared GamePlayVariables flag, and raises world speed with the
 * performance level. Every brick either spawner lays passes through OnNewBrickSpawned, which wires
 * its enemies and items to this class. Enemy hits, enemy deaths, emptied dark bricks, power-ups
 * collected and the level end are then raised again as this class's events. StartBrickSpawner
 * needs SetBrickSpawnerScript to have run first, because the current spawner is only set there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The world of a run: which brick spawner lays the bricks, whether the world moves, and what happens in the bricks
/// (enemies hit and killed, dark bricks emptied, power-ups collected, the level end reached).
/// </summary>
public class WorldStateController : MonoBehaviour
{
    private const string DARK_ZONE_TAG = "DarkZone";
    private const string LEVEL_END_TAG = "LevelEnd";

    [HideInInspector]
    public UnityEvent OnWorldInitializedEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnWorldIsMovingEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnWorldIsStoppedEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnAnyEnemyDeadEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnLevelEndReachedEvent = new UnityEvent();
    [HideInInspector]
    public IntUnityEvent OnBrickEmptiedEvent = new IntUnityEvent();
    [HideInInspector]
    public GameObjectUnityEvent OnPowerUpCollectedEvent = new GameObjectUnityEvent();
    [HideInInspector]
    public ActionScoringDataUnityEvent OnScoringForEnemyDamagedEvent = new ActionScoringDataUnityEvent();

    [SerializeField]
    private WorldBrickSpawner worldBrickSpawner;
    [SerializeField]
    private TutorialBrickSpawner tutorialBrickSpawner;
    [SerializeField]
    private float baseWorldSpeed = 6f;
    [SerializeField]
    private float worldSpeedStepPerLevel = 0.5f;
    [SerializeField]
    private int darkBrickBonusPoints = 500;
    [SerializeField]
    private float playerPosX = 0f;
    [SerializeField]
    private float clearDistanceOnRecover = 3f;

    private WorldBrickSpawner _currentBrickSpawner;
    private List<GameObject> _emptiedBricks = new List<GameObject>();
    private bool _levelEndReached;

    void Awake()
    {
        // Speed starts at the base value, and UpdateCurrentPerformanceLevel raises it as the level
        // climbs.
        GamePlayVariables.Instance.WorldSpeed = baseWorldSpeed;
        // Both spawners are wired here, whichever one is current, so tutorial bricks get the same
        // enemy and item handling as world bricks.
        worldBrickSpawner.OnNewBrickSpawnedEvent.AddListener(OnNewBrickSpawned);
        tutorialBrickSpawner.OnNewBrickSpawnedEvent.AddListener(OnNewBrickSpawned);
    }

    void Start()
    {
        OnWorldInitializedEvent.Invoke();
    }

    /// <summary>
    /// The tutorial lays its own bricks when it is going to play (the same test as GameManager.StartCurrentScene).
    /// </summary>
    public void SetBrickSpawnerScript()
    {
        // The tutorial spawner is chosen when the tutorial is unseen or forced, and the world
        // spawner otherwise.
        if (!GamePlayVariables.Instance.TutorialAlreadySeen || GamePlayVariables.Instance.ForceTutorialDisplay)
            _currentBrickSpawner = tutorialBrickSpawner;
        else
            _currentBrickSpawner = worldBrickSpawner;
    }

    public void StartBrickSpawner()
    {
        _currentBrickSpawner.StartSpawning();
    }

    public void SwitchTutoToWorldBrickSpawnerScript()
    {
        // The tutorial spawner is stopped first, so that from here on only the world spawner lays
        // bricks.
        tutorialBrickSpawner.StopSpawning();
        _currentBrickSpawner = worldBrickSpawner;
        _currentBrickSpawner.StartSpawning();
    }

    public void StartMoving()
    {
        GamePlayVariables.Instance.WorldIsMoving = true;
        OnWorldIsMovingEvent.Invoke();
    }

    public void StopMoving()
    {
        GamePlayVariables.Instance.WorldIsMoving = false;
        OnWorldIsStoppedEvent.Invoke();
    }

    public void ToggleWordlMoving()
    {
        // Goes through StartMoving or StopMoving, so the matching moving or stopped event is
        // raised as well as the flag being flipped.
        if (GamePlayVariables.Instance.WorldIsMoving)
            StopMoving();
        else
            StartMoving();
    }

    /// <summary>
    /// Clears the hazards and enemies standing at the player's place, then the world moves again.
    /// </summary>
    public void OnRecover()
    {
        // Only the world spawner's bricks are scanned, so bricks laid by the tutorial spawner are
        // left as they are.
        foreach (GameObject brick in worldBrickSpawner.ActiveBricks)
        {
            foreach (HazardController hazard in brick.GetComponentsInChildren<HazardController>())
                ClearIfNearPlayer(hazard.gameObject);
            foreach (EnemyOnDamage enemy in brick.GetComponentsInChildren<EnemyOnDamage>())
                ClearIfNearPlayer(enemy.gameObject);
        }
        StartMoving();
    }

    public void UpdateCurrentPerformanceLevel(int performanceLevel)
    {
        worldBrickSpawner.SetPhase(performanceLevel);
        // Speed grows linearly with the level; with the defaults 6 and 0.5, level 4 gives 6 + 0.5
        // * 4 = 8.
        GamePlayVariables.Instance.WorldSpeed = baseWorldSpeed + worldSpeedStepPerLevel * performanceLevel;
    }

    private void ClearIfNearPlayer(GameObject worldObject)
    {
        // Only the x distance counts, and the bound is inclusive. With the player at 0 and a
        // distance of 3, an object at x = -3 is hidden and one at 3.1 stays. Objects are
        // deactivated, not pooled.
        if (Mathf.Abs(worldObject.transform.position.x - playerPosX) <= clearDistanceOnRecover)
            worldObject.SetActive(false);
    }

    private void OnNewBrickSpawned(GameObject brick)
    {
        // A brick can come back from its pool, so dropping it from the emptied list lets its
        // dark-zone bonus be earned again.
        _emptiedBricks.Remove(brick);
        foreach (EnemyOnDamage enemy in brick.GetComponentsInChildren<EnemyOnDamage>(true))
        {
            // Each listener is removed before it is added, so a reused brick's enemies never hold
            // the same handler twice. The true argument reaches enemies that are currently
            // inactive.
            enemy.OnEnemyDamagedEvent.RemoveListener(OnEnemyDamaged);
            enemy.OnEnemyDamagedEvent.AddListener(OnEnemyDamaged);
            enemy.OnDeathAnimationEnded.RemoveListener(OnEnemyDead);
            enemy.OnDeathAnimationEnded.AddListener(OnEnemyDead);
        }
        foreach (ColliderManagementBehaviour item in brick.GetComponentsInChildren<ColliderManagementBehaviour>(true))
        {
            GameObject itemObject = item.gameObject;
            // Only pooled objects, such as power-ups, and the object tagged as the level end get
            // trigger handling.
            if (itemObject.GetComponent<PoolableObject>() != null || itemObject.CompareTag(LEVEL_END_TAG))
            {
                // This clears the lambda added on an earlier reuse, which captured the item, and
                // it clears any other listeners on that event too.
                item.OnColliderTriggerEnteredEvent.RemoveAllListeners();
                item.OnColliderTriggerEnteredEvent.AddListener(other => OnItemTouched(itemObject, other));
            }
        }
    }

    private void OnItemTouched(GameObject item, GameObject other)
    {
        // Triggers from anything without a character state controller are ignored.
        if (other.GetComponent<GenericCharacterStateController>() == null)
            return;

        if (item.CompareTag(LEVEL_END_TAG))
        {
            // Nothing in this class resets the flag, so the level-end event is raised at most once
            // per controller.
            if (!_levelEndReached)
            {
                _levelEndReached = true;
                OnLevelEndReachedEvent.Invoke();
            }
        }
        else
        {
            // The item is deactivated rather than pooled, and listeners receive it as the
            // collected power-up.
            item.SetActive(false);
            OnPowerUpCollectedEvent.Invoke(item);
        }
    }

    private void OnEnemyDamaged(ScoringModel.ActionScoringData scoringData)
    {
        OnScoringForEnemyDamagedEvent.Invoke(scoringData);
    }

    /// <summary>
    /// A dark brick whose enemies are all dead gives its group kill bonus, once.
    /// </summary>
    private void OnEnemyDead()
    {
        // Raised for every death, before any bonus is checked.
        OnAnyEnemyDeadEvent.Invoke();
        foreach (GameObject brick in worldBrickSpawner.ActiveBricks)
        {
            // Bricks already rewarded, or bricks without a dark zone, are skipped.
            if (_emptiedBricks.Contains(brick) || !HasDarkZone(brick))
                continue;
            bool allDead = true;
            // Inactive enemies count too. A dark brick with no enemies keeps allDead true and is
            // rewarded.
            foreach (EnemyOnDamage enemy in brick.GetComponentsInChildren<EnemyOnDamage>(true))
                allDead &= enemy.IsDead;
            if (allDead)
            {
                _emptiedBricks.Add(brick);
                // One death can empty several bricks, and each of them raises the bonus, 500
                // points by default.
                OnBrickEmptiedEvent.Invoke(darkBrickBonusPoints);
            }
        }
    }

    private bool HasDarkZone(GameObject brick)
    {
        // The list includes the brick's own transform and its inactive children, so a tag on
        // either is found.
        foreach (Transform child in brick.GetComponentsInChildren<Transform>(true))
        {
            if (child.CompareTag(DARK_ZONE_TAG))
                return true;
        }
        return false;
    }
}

/// <summary>
/// A concrete subclass is needed because Unity can only serialize a non-generic UnityEvent type.
/// </summary>
[System.Serializable]
public class ActionScoringDataUnityEvent : UnityEvent<ScoringModel.ActionScoringData> { }
