/*
 * Wires every ColliderManagementBehaviour below the enemy, inactive ones included, to one handler
 * that tells arrows apart from character hit boxes. An arrow hit fills in the arrow's scoring
 * data, passes it to listeners and starts the death. IsDead is set at once so that later contacts
 * are ignored, the state controller goes to dying, and after deathAnimationDuration it goes to
 * dead, the end is announced and the object deactivates itself. Enabling the object again restores
 * a dead enemy to its start position in the flying state.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Damage taken by an enemy. An arrow entering its head or body collider completes the arrow's scoring data, the
/// arrow goes back to its pool and the enemy dies; a TNT arrow also blows up the enemies around. An enemy that
/// reaches a character hurts it.
/// </summary>
public class EnemyOnDamage : MonoBehaviour
{
    private const string HEAD_COLLIDER_NAME = "Head";

    [HideInInspector]
    public ActionScoringDataUnityEvent OnEnemyDamagedEvent = new ActionScoringDataUnityEvent();
    [HideInInspector]
    public UnityEvent OnDeathAnimationEnded = new UnityEvent();

    [SerializeField]
    private int bodyPoints = 100;
    [SerializeField]
    private int headPoints = 200;
    [SerializeField]
    private int coins = 1;
    [SerializeField]
    private float deathAnimationDuration = 0.6f;
    [SerializeField]
    private float tntRadius = 3f;

    public bool IsDead { get; private set; }

    private EnemyStateController _stateController;
    private Vector3 _startLocalPosition;

    void Awake()
    {
        _stateController = GetComponent<EnemyStateController>();
        // Stored relative to the parent, so a reset puts the enemy back at the same spot inside
        // its brick wherever the brick now is.
        _startLocalPosition = transform.localPosition;
        foreach (ColliderManagementBehaviour part in GetComponentsInChildren<ColliderManagementBehaviour>(true))
        {
            GameObject partObject = part.gameObject;
            part.OnColliderTriggerEnteredEvent.AddListener(other => OnPartTouched(partObject, other));
        }
    }

    void OnEnable()
    {
        // A pooled or respawned enemy comes back alive where its brick placed it.
        if (IsDead)
            ResetEnemy();
    }

    public void ResetEnemy()
    {
        IsDead = false;
        // Drops a pending DeathAnimationFinished, so that a leftover timer cannot deactivate an
        // enemy that has just been reset.
        CancelInvoke();
        transform.localPosition = _startLocalPosition;
        FlyingBirdStateController bird = _stateController as FlyingBirdStateController;
        // A bird's own TryStateChange refuses flying once it is dying or dead, so both branches
        // set the flying state directly instead of asking for it.
        if (bird != null)
            bird.ResetBird();
        else
            _stateController.CurrentState = EnemyStateController.EnemyStates.flying;
    }

    private void OnPartTouched(GameObject part, GameObject other)
    {
        if (IsDead)
            return;

        // GetComponentInParent finds the arrow from any of its child colliders. An arrow already
        // marked IsDone neither scores nor falls through to the character check.
        ArrowWeaponController arrow = other.GetComponentInParent<ArrowWeaponController>();
        if (arrow != null)
        {
            if (!arrow.IsDone)
                TakeArrow(arrow, part.name == HEAD_COLLIDER_NAME);
            return;
        }

        CharacterTakeDamage characterHitBox = other.GetComponent<CharacterTakeDamage>();
        if (characterHitBox != null)
            characterHitBox.OnEnemyDamageCharacter(gameObject);
    }

    private void TakeArrow(ArrowWeaponController arrow, bool isHeadshot)
    {
        // The arrow carries the data of the shot; the code here adds only what the enemy knows:
        // where the hit landed, whether it was head or body, the points and the coins.
        ScoringModel.ActionScoringData scoringData = arrow.CurrentActionScoringData;
        scoringData.projectileFinalPos = arrow.transform.position;
        scoringData.enemyPos = transform.position;
        scoringData.isHeadshot = isHeadshot;
        scoringData.baseActionLabel = isHeadshot ? ScoringModel.SCORING_ACTION_BASE_HEAD : ScoringModel.SCORING_ACTION_BASE_BODY;
        scoringData.actionWeaponSuffix = ScoringModel.SCORING_ACTION_WEAPON_ARROW_SUFFIX;
        scoringData.basePoints = isHeadshot ? headPoints : bodyPoints;
        // A bought coin doubler doubles what enemies give.
        scoringData.coin = PlayerPrefs.GetInt(ScoringModel.COIN_DOUBLER_ACTIVE) == 1 ? coins * 2 : coins;

        bool isTnt = arrow.isTntArrow;
        arrow.OnHitEnemy();
        OnEnemyDamagedEvent.Invoke(scoringData);
        Die();

        if (isTnt)
        {
            // FindObjectsOfType returns only active enemies. This enemy is already dead, so it is
            // skipped. With tntRadius 3, an enemy 2.5 away dies and one 3.5 away survives. Enemies
            // killed by the blast go through Die alone, so they raise no OnEnemyDamagedEvent and
            // earn no points.
            foreach (EnemyOnDamage enemy in FindObjectsOfType<EnemyOnDamage>())
            {
                if (!enemy.IsDead && Vector3.Distance(enemy.transform.position, transform.position) <= tntRadius)
                    enemy.Die();
            }
        }
    }

    private void Die()
    {
        IsDead = true;
        _stateController.TryStateChange(EnemyStateController.EnemyStates.dying);
        // Invoke looks up the method by its name, so renaming DeathAnimationFinished would
        // silently stop the end of the death.
        Invoke("DeathAnimationFinished", deathAnimationDuration);
    }

    private void DeathAnimationFinished()
    {
        _stateController.TryStateChange(EnemyStateController.EnemyStates.dead);
        OnDeathAnimationEnded.Invoke();
        // Because IsDead stays true, the next OnEnable resets the enemy.
        gameObject.SetActive(false);
    }
}
