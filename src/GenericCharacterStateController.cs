/*
 * One state field drives both the per-frame movement and the Animator's "state" integer, and every
 * change goes through SetState so the two stay in step. Update follows the jump curve under bullet
 * time until the character drops back to lastLandedPosY, lets a dead character with no ground
 * fall, and walks it forward when the world has stopped. TakeDamage, Recover and Land are the
 * other ways a state changes, and each raises its events. The bow flags are forwarded to the
 * ArcherBowScript on the same object, which is found on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// State of one playable character: running, jumping along the selected jump curve, hit in the tutorial, dead.
/// It relays its slot's selection, its dark zone contacts and the power-ups it holds, and passes the input flags to
/// its bow.
/// </summary>
public class GenericCharacterStateController : MonoBehaviour
{
    /// <summary>
    /// Cast to int for the Animator, so idle is 0, running 1, jumping 2, hit 3 and dead 4.
    /// Reordering the values changes what the Animator receives.
    /// </summary>
    public enum CharacterStates
    {
        idle,
        running,
        jumping,
        hit,
        dead
    }

    private const string DARK_ZONE_TAG = "DarkZone";

    [HideInInspector]
    public UnityEvent OnCharacterSelectionChangedEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnCharacterHasLandedEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnPlayerJumpEvent = new UnityEvent();
    [HideInInspector]
    public GameObjectUnityEvent OnCharacterIsDying = new GameObjectUnityEvent();
    [HideInInspector]
    public GameObjectUnityEvent OnCharacterIsDead = new GameObjectUnityEvent();
    [HideInInspector]
    public UnityEvent OnPlayerEnterDarkZoneEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnPlayerQuitDarkZoneEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnPlayerTakeDamageEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent RecoverFinishEvent = new UnityEvent();
    [HideInInspector]
    public BoolUnityEvent SetInputEvent = new BoolUnityEvent();

    /// <summary>
    /// Awake subscribes to it without a null check, so it must be assigned before the object wakes.
    /// </summary>
    public CharacterSelectable characterSelectableScript;

    [SerializeField]
    private float walkSpeed = 3f;
    [SerializeField]
    private float deathFallSpeed = 6f;
    [SerializeField]
    private float deathAnimationDuration = 1f;

    [HideInInspector]
    public CharacterStates CurrentState = CharacterStates.idle;
    [HideInInspector]
    public bool CharacterIsMovingForward;
    [HideInInspector]
    public float CurrentVerticalForce;
    /// <summary>
    /// The ground height: taken from the start position in Awake. A jump lands on it and Recover
    /// snaps back to it.
    /// </summary>
    [HideInInspector]
    public float lastLandedPosY;
    [HideInInspector]
    public ReviveMenu.DeathType deathType;
    // NoFallGround takes the ground away from under a dead character so that it falls.
    [HideInInspector]
    public bool HasGround = true;
    [HideInInspector]
    public bool ControllerPlayerCanJump = true;

    private ArcherBowScript _bow;
    private Animator _animator;
    private float _jumpTime;
    private bool _isInTutorial;
    private bool _isInDarkZone;
    private List<PoolableObject.Types> _powerUps = new List<PoolableObject.Types>();

    /// <summary>
    /// With no bow on the object, both getters return false and both setters do nothing.
    /// </summary>
    public bool ControllerPlayerCanInputTouch
    {
        get { return Bow != null && Bow.bowPlayerCanInputTouch; }
        set { if (Bow != null) Bow.bowPlayerCanInputTouch = value; }
    }

    public bool ControllerPlayerCanShoot
    {
        get { return Bow != null && Bow.bowPlayerCanShoot; }
        set { if (Bow != null) Bow.bowPlayerCanShoot = value; }
    }

    public bool IsAirborne
    {
        get { return CurrentState == CharacterStates.jumping; }
    }

    public bool IsAlive
    {
        // A tutorial hit counts as not alive, so until Recover it blocks jumps, further damage,
        // entering a dark zone and walking forward.
        get { return CurrentState != CharacterStates.dead && CurrentState != CharacterStates.hit; }
    }

    private ArcherBowScript Bow
    {
        get
        {
            if (_bow == null)
                _bow = GetComponent<ArcherBowScript>();
            return _bow;
        }
    }

    void Awake()
    {
        _animator = GetComponent<Animator>();
        lastLandedPosY = transform.position.y;
        characterSelectableScript.OnSelectionChangedEvent.AddListener(OnCharacterSelectionChangedEvent.Invoke);
    }

    void Update()
    {
        float deltaTime = Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
        Vector3 position = transform.position;

        // Example: on the first frame the Nott curve gives 10, and with a scaled deltaTime of
        // 0.016 the character rises 0.16. The landing check needs a negative force, so starting at
        // ground level is not taken as a landing.
        if (CurrentState == CharacterStates.jumping)
        {
            _jumpTime += deltaTime;
            CurrentVerticalForce = GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve.Evaluate(_jumpTime);
            position.y += CurrentVerticalForce * deltaTime;
            if (CurrentVerticalForce < 0 && position.y <= lastLandedPosY)
            {
                position.y = lastLandedPosY;
                // Written before the early return, because the write at the end of Update is
                // skipped on the landing frame.
                transform.position = position;
                Land();
                return;
            }
        }
        else if (CurrentState == CharacterStates.dead && !HasGround)
        {
            // Plain Time.deltaTime, so the death fall and the forward walk ignore bullet time,
            // unlike the jump.
            position.y -= deathFallSpeed * Time.deltaTime;
        }
        else if (CharacterIsMovingForward && IsAlive && !GamePlayVariables.Instance.WorldIsMoving)
        {
            // While the world scrolls the character runs on the spot; once it stops, the character walks on.
            position.x += walkSpeed * Time.deltaTime;
        }
        transform.position = position;
    }

    public void TryStateChange(CharacterStates newState)
    {
        if (newState == CharacterStates.jumping)
        {
            // Only a character standing on the ground jumps, and only while jumping is allowed.
            if (!ControllerPlayerCanJump || !IsAlive || IsAirborne)
                return;
            // Restarts the curve at its first key, giving full upward speed.
            _jumpTime = 0;
            SetState(CharacterStates.jumping);
            OnPlayerJumpEvent.Invoke();
        }
        else
        {
            SetState(newState);
        }
    }

    /// <summary>
    /// Picks running or idle for a living character on the ground. In any other case it re-applies
    /// the current state, which sends it to the Animator again.
    /// </summary>
    public void CalculateCurrentState()
    {
        if (IsAlive && !IsAirborne)
            SetState(CharacterIsMovingForward ? CharacterStates.running : CharacterStates.idle);
        else
            SetState(CurrentState);
    }

    public void OnMultiplierChanged(int multiplier)
    {
        if (_animator != null)
            _animator.SetInteger("multiplier", multiplier);
    }

    public Bounds GetSpriteBounds()
    {
        SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        // Uses the first SpriteRenderer on this object or its children. With none, the bounds have
        // zero size at the character's position.
        return spriteRenderer != null ? spriteRenderer.bounds : new Bounds(transform.position, Vector3.zero);
    }

    public void SetIsInTutorial(bool active)
    {
        _isInTutorial = active;
    }

    /// <summary>
    /// A hit from a hazard or an enemy: in the tutorial the character only stops until it recovers; otherwise it dies,
    /// unless the debug invincibility is on.
    /// </summary>
    public void TakeDamage(GameObject damageSource)
    {
        // A dead or hit character ignores further hits, so overlapping hazards in one frame cause
        // only one death.
        if (!IsAlive)
            return;

        // This branch starts no timer: only Recover takes the character out of hit.
        if (_isInTutorial)
        {
            SetState(CharacterStates.hit);
            SetInputEvent.Invoke(false);
            OnPlayerTakeDamageEvent.Invoke();
            return;
        }

        if (GamePlayVariables.Instance.invincible)
            return;

        // EnemyOnDamage passes its own GameObject as the source, so enemy contacts are found here.
        // Any other source counts as a hazard.
        deathType = damageSource.GetComponentInParent<EnemyOnDamage>() != null ? ReviveMenu.DeathType.Enemy : ReviveMenu.DeathType.Hazard;
        CurrentVerticalForce = 0;
        SetState(CharacterStates.dead);
        OnCharacterIsDying.Invoke(gameObject);
        // Recover cancels this call, so a revive within deathAnimationDuration keeps
        // OnCharacterIsDead from ever firing.
        Invoke("DeathAnimationFinished", deathAnimationDuration);
    }

    /// <summary>
    /// Puts the character back on its ground, running, after a tutorial hit or a revive.
    /// </summary>
    public void Recover()
    {
        CancelInvoke("DeathAnimationFinished");
        HasGround = true;
        CurrentVerticalForce = 0;
        transform.position = new Vector3(transform.position.x, lastLandedPosY, transform.position.z);
        // Leaving dead or hit first makes IsAlive true. Without this step, CalculateCurrentState
        // would see dead and keep it.
        SetState(CharacterStates.running);
        CalculateCurrentState();
        SetInputEvent.Invoke(true);
        RecoverFinishEvent.Invoke();
    }

    public void AddPowerUp(PoolableObject.Types powerUpType)
    {
        // Adding a type twice keeps one entry, so a single RemovePowerUp clears it.
        if (!_powerUps.Contains(powerUpType))
            _powerUps.Add(powerUpType);
        UpdateBowPowerUps();
    }

    public void RemovePowerUp(PoolableObject.Types powerUpType)
    {
        _powerUps.Remove(powerUpType);
        UpdateBowPowerUps();
    }

    public bool HasPowerUp(PoolableObject.Types powerUpType)
    {
        return _powerUps.Contains(powerUpType);
    }

    public void SetPlayerOutofDarkZone()
    {
        // Clears the flag without raising OnPlayerQuitDarkZoneEvent, so the next trigger entry
        // raises the enter event again.
        _isInDarkZone = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The flag makes overlapping dark zone colliders raise the enter event only once.
        if (other.CompareTag(DARK_ZONE_TAG) && !_isInDarkZone && IsAlive)
        {
            _isInDarkZone = true;
            OnPlayerEnterDarkZoneEvent.Invoke();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // A dead character falling out of a zone has not left it: a revive puts it back inside.
        if (other.CompareTag(DARK_ZONE_TAG) && _isInDarkZone && CurrentState != CharacterStates.dead)
        {
            _isInDarkZone = false;
            OnPlayerQuitDarkZoneEvent.Invoke();
        }
    }

    private void Land()
    {
        CurrentVerticalForce = 0;
        // Setting running first ends jumping, so that CalculateCurrentState sees a character on
        // the ground and can choose running or idle.
        SetState(CharacterStates.running);
        CalculateCurrentState();
        OnCharacterHasLandedEvent.Invoke();
    }

    private void DeathAnimationFinished()
    {
        OnCharacterIsDead.Invoke(gameObject);
    }

    private void UpdateBowPowerUps()
    {
        // Only the multiple shot power-up is forwarded to the bow; the others are just kept in the
        // list.
        if (Bow != null)
            Bow.IsMultipleShotActive = HasPowerUp(PoolableObject.Types.PowerUp_MultipleShot);
    }

    private void SetState(CharacterStates newState)
    {
        CurrentState = newState;
        if (_animator != null)
            _animator.SetInteger("state", (int)newState);
    }
}
