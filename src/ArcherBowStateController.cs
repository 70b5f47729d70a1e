using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Answers ArcherBowScript's draw and release requests: draws when the delay between shots allows it and fires the
/// arrow pulled back from the drag, with the character's power-ups; relays fired and lost arrows.
/// </summary>
public class ArcherBowStateController : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent OnProjectileFiredEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnProjectileLostEvent = new UnityEvent();

    [SerializeField]
    private Vector2 arrowLaunchOffset = new Vector2(0.5f, 0.7f);
    [SerializeField]
    private float quickShotMaxDrawDuration = 0.25f;
    [SerializeField]
    private GameObject guide;
    [SerializeField]
    private float guidePreviewTime = 0.4f;

    private ArcherBowScript _bow;
    private GenericCharacterStateController _character;
    private float _lastShotTime = float.NegativeInfinity;
    private float _drawStartTime;

    void Awake()
    {
        _bow = GetComponent<ArcherBowScript>();
        _character = GetComponent<GenericCharacterStateController>();
        _bow.OnTryDrawingBowEvent.AddListener(TryDrawBow);
        _bow.OnTryReleasingBowEvent.AddListener(ReleaseBow);
        _bow.OnArrowFiredEvent.AddListener(OnProjectileFiredEvent.Invoke);
        _bow.OnArrowLostEvent.AddListener(OnProjectileLostEvent.Invoke);
    }

    void Update()
    {
        if (guide == null)
            return;
        guide.SetActive(_bow.drawing && _character.HasPowerUp(PoolableObject.Types.PowerUp_Guide));
        if (guide.activeSelf)
        {
            // The guide marks where the arrow would be a moment after its release.
            Vector3 velocity = CalculateArrowVector();
            float gravity = ArcherArrowCustomPhysic.GRAVITY * GamePlayVariables.Instance.projectileGravityMultiplier;
            guide.transform.position = LaunchPosition() + velocity * guidePreviewTime + Vector3.down * (0.5f * gravity * guidePreviewTime * guidePreviewTime);
        }
    }

    public void TryReleaseAim()
    {
        _bow.drawing = false;
    }

    private void TryDrawBow()
    {
        if (!_character.IsAlive || Time.time - _lastShotTime < GamePlayVariables.Instance.minDelayBetweenShots)
            return;
        _bow.drawing = true;
        _drawStartTime = Time.time;
    }

    private void ReleaseBow()
    {
        if (!_character.IsAlive)
        {
            TryReleaseAim();
            return;
        }
        Vector3 launchPosition = LaunchPosition();
        _bow.ArcherReleaseBow(CalculateArrowVector(), LeanTouchController.Instance.LastStartPos, LeanTouchController.Instance.DraggedPos,
            GamePlayVariables.Instance.forceMultiplier, GamePlayVariables.Instance.maxBowForce, GamePlayVariables.Instance.projectileGravityMultiplier,
            launchPosition.x, launchPosition.y, _character.IsAirborne, _character.HasPowerUp(PoolableObject.Types.PowerUp_TNT),
            Time.time - _drawStartTime <= quickShotMaxDrawDuration);
        _lastShotTime = Time.time;
    }

    /// <summary>
    /// The arrow's speed: the bow is pulled back, so the arrow flies opposite to the drag, as fast as the drag is
    /// long times the character's force multiplier, up to its maximum bow force.
    /// </summary>
    private Vector3 CalculateArrowVector()
    {
        Vector3 pull = LeanTouchController.Instance.LastStartPos - LeanTouchController.Instance.DraggedPos;
        Vector2 forceMultiplier = GamePlayVariables.Instance.forceMultiplier;
        Vector3 arrowVector = new Vector3(pull.x * forceMultiplier.x, pull.y * forceMultiplier.y, 0f);
        return arrowVector.normalized * Mathf.Min(arrowVector.magnitude, GamePlayVariables.Instance.maxBowForce);
    }

    private Vector3 LaunchPosition()
    {
        return transform.position + (Vector3)arrowLaunchOffset;
    }
}
