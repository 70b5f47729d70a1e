using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A fired arrow: keeps the scoring data of its shot, is lost when it leaves the camera's view or meets a hazard,
/// and goes back to the projectile pool when it is done.
/// </summary>
public class ArrowWeaponController : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent OnProjectileLostEvent = new UnityEvent();
    [HideInInspector]
    public bool isTntArrow;
    [HideInInspector]
    public bool isMultiple;
    [HideInInspector]
    public ProjectileGroup projectileGroupScript;

    public ScoringModel.ActionScoringData CurrentActionScoringData { get; private set; }
    public bool IsDone { get; private set; }

    [SerializeField]
    private float viewMargin = 0.1f;

    public void Init()
    {
        IsDone = false;
        isTntArrow = false;
        isMultiple = false;
        projectileGroupScript = null;
        CurrentActionScoringData = null;
    }

    public void SetCurrentActionScoringData(Vector3 launchPosition, bool isJumpshot, bool isBackwardShot, bool isQuickShot)
    {
        CurrentActionScoringData = new ScoringModel.ActionScoringData();
        CurrentActionScoringData.projectileInitialPos = launchPosition;
        CurrentActionScoringData.jumpShot = isJumpshot;
        CurrentActionScoringData.backwardShot = isBackwardShot;
        CurrentActionScoringData.quickShot = isQuickShot;
        CurrentActionScoringData.TntShot = isTntArrow;
        CurrentActionScoringData.isMultiple = isMultiple;
    }

    void Update()
    {
        if (IsDone || Camera.main == null)
            return;
        // An arrow may fly above the view and come back; past the sides or the bottom it is lost.
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(transform.position);
        if (viewportPosition.x > 1 + viewMargin || viewportPosition.x < -viewMargin || viewportPosition.y < -viewMargin)
            LoseArrow();
    }

    /// <summary>
    /// The arrow hit an enemy: it is done without being lost.
    /// </summary>
    public void OnHitEnemy()
    {
        if (IsDone)
            return;
        IsDone = true;
        if (projectileGroupScript != null)
        {
            projectileGroupScript.oneArrowHit = true;
            CheckProjectileGroupBeforeCheckProjectileGroup();
        }
        DestroyArrow();
    }

    /// <summary>
    /// A hazard stops the arrow.
    /// </summary>
    public void OnContactWithHazard(GameObject hazard)
    {
        LoseArrow();
    }

    public void DestroyArrow()
    {
        PoolManager.Instance.ProjectilePool.PoolObject(gameObject);
    }

    /// <summary>
    /// Listens to the lost event of an arrow of a volley: the volley resets the combo once, when its last arrow is
    /// done and none of them hit.
    /// </summary>
    public void CheckProjectileGroupBeforeCheckProjectileGroup()
    {
        ProjectileGroup group = projectileGroupScript;
        if (group == null)
            return;
        group.arrows.Remove(this);
        projectileGroupScript = null;
        if (group.arrows.Count == 0)
        {
            if (!group.oneArrowHit)
                group.comboResetEvent.Invoke();
            Destroy(group.gameObject);
        }
    }

    private void LoseArrow()
    {
        if (IsDone)
            return;
        IsDone = true;
        OnProjectileLostEvent.Invoke();
        DestroyArrow();
    }
}
