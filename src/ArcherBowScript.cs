/*
 * Turns the player's drag into bow draw and release requests, and launches pooled arrows when a
 * release is ordered. Update only raises the try-draw and try-release events and never sets
 * drawing itself; drawing is set outside this class and cleared by ArcherReleaseBow.
 * ArcherReleaseBow fires one arrow, or, with multiple shot active, a fan of arrows that share a
 * new ProjectileGroup. FireArrow takes each arrow from the projectile pool, parents it under
 * arrowContainer, wires its lost event, sets its physics and plays a launch sound, then raises
 * OnArrowFiredEvent. Lost arrows come back up as OnArrowLostEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class ArcherBowScript : MonoBehaviour
{

    [HideInInspector]
    public UnityEvent OnArrowFiredEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnArrowLostEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnTryDrawingBowEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnTryReleasingBowEvent = new UnityEvent();

    /// <summary>
    /// Pool type requested from the projectile pool for every arrow fired.
    /// </summary>
    [SerializeField]
    PoolableObject.Types arrowType;

    [SerializeField]
    Transform _bodyUpperTransform;

    /// <summary>
    /// Parent of every fired arrow; DeleteAllArrow returns its children to the projectile pool.
    /// </summary>
    [SerializeField]
    GameObject arrowContainer;

    /// <summary>
    /// Fetched in Start and read in every Update, so a CharacterSelectable must sit on the same
    /// GameObject.
    /// </summary>
    CharacterSelectable characterSelectableScript;

    /// <summary>
    /// Both flags and the character's selection must be true for Update to react to touch at all.
    /// </summary>
    public bool bowPlayerCanInputTouch;
    public bool bowPlayerCanShoot;

    bool isMultipleShotActive;
    public bool IsMultipleShotActive
    {
        get
        {
            return isMultipleShotActive;
        }
        set
        {
            isMultipleShotActive = value;
        }
    }

    /// <summary>
    /// Decides which check Update runs: the draw check while false, the release check while true.
    /// </summary>
    public bool drawing;

    void Start()
    {
        characterSelectableScript = GetComponent<CharacterSelectable>();
    }

    #region Player Input Processing
    void Update()
    {
        if (bowPlayerCanInputTouch && bowPlayerCanShoot && characterSelectableScript.Selected)
        {
            if (!drawing && LeanTouchController.Instance.DragBufferOccupied)
            {
                // Draw is only considered while not drawing and the touch controller still holds a
                // drag.
                float distance = 0;
                bool distanceIsSuperiorToDeadZone = false;

                //normalize starting Pos
                Vector3 lastStartPos = LeanTouchController.Instance.LastStartPos;
                // Each axis is divided by its own screen size, so the dead zone is in 0..1 screen
                // units; on 1920x1080, a 192 px horizontal drag becomes 0.1.
                lastStartPos.x /= Screen.width;
                lastStartPos.y /= Screen.height;

                //normalize dragged Pos
                Vector3 draggedPos = LeanTouchController.Instance.DraggedPos;
                draggedPos.x /= Screen.width;
                draggedPos.y /= Screen.height;

                distance = Vector3.Distance(lastStartPos, draggedPos);
                // The check is inclusive: with deadZoneDistance 0.05, a drag from (0.5,0.5) to
                // (0.53,0.54) measures exactly 0.05 and counts.
                distanceIsSuperiorToDeadZone = distance >= GamePlayVariables.Instance.deadZoneDistance;

                if (distanceIsSuperiorToDeadZone)
                {
                    // Raised again on every frame in which the drag stays past the dead zone and
                    // drawing is still false.
                    OnTryDrawingBowEvent.Invoke();
                }
            }
            else if (drawing && !LeanTouchController.Instance.DragBufferOccupied)
            {
                // The release request fires once the drag buffer empties while the bow is drawn.
                OnTryReleasingBowEvent.Invoke();
            }
        }
    }

    /// <summary>
    /// The first arrow is launched with calculatedArrowVector as given; the extra multiple-shot
    /// arrows are rebuilt from the startPos to endPos drag, scaled by forceMultiplier and capped at
    /// maxBowForce.
    /// </summary>
    public void ArcherReleaseBow(Vector3 calculatedArrowVector, Vector3 startPos, Vector3 endPos, Vector2 forceMultiplier, float maxBowForce, float projectileGravityMultiplier, float arrowLaunchXOffset, float arrowLaunchYOffset, bool isJumpshot, bool isTnt, bool isQuickShot)
    {
        drawing = false;

        //Get arrow Vector
        Vector3 arrowVector = calculatedArrowVector;

        //Calculate arrow firing angle
        float flyingAngle = Vector3.Angle(Vector3.right, arrowVector);

        Vector2 finalArrowVector = new Vector2(arrowVector.x * forceMultiplier.x, arrowVector.y * forceMultiplier.y);

        float maxArrowSpeed = Mathf.Min(finalArrowVector.magnitude, maxBowForce);

        //New Fire with Multiple Shot management

        if (IsMultipleShotActive)
        {
            // A new GameObject is made for each volley; the group's comboResetEvent is forwarded
            // as an arrow-lost event for the whole volley.
            GameObject arrowManagementGO = new GameObject();
            arrowManagementGO.name = "MultipleArrowManager";
            ProjectileGroup arrowManagement = arrowManagementGO.AddComponent<ProjectileGroup>();

            arrowManagement.comboResetEvent.RemoveAllListeners();
            arrowManagement.comboResetEvent.AddListener(OnProjectileLost);

            FireArrow(flyingAngle, arrowVector, projectileGravityMultiplier, arrowLaunchXOffset, arrowLaunchYOffset, isJumpshot, isTnt, IsMultipleShotActive, isQuickShot, arrowManagement);

            int nbAdditionalShots = GamePlayVariables.Instance.MultipleShotPowerUpNbAdditionalShots;
            for (int j = 0; j < nbAdditionalShots; ++j)
            {
                // j / 2 is integer division, so the offsets alternate sides and widen: with a
                // delta of 10 and 3 extra shots, j=0 gives +10, j=1 gives -10 and j=2 gives +20.
                float deltaAngle = GamePlayVariables.Instance.MultipleShotPowerUpDeltaAngle * (Mathf.Floor(j / 2) + 1);
                deltaAngle *= j % 2 != 0 ? -1 : 1;

                //Recalculate arrowVector to be the same as actual with an added delta angle.
                float startEndPosAngle = Vector3.Angle(startPos - endPos, Vector3.right) * Mathf.Sign(startPos.y - endPos.y);
                float distance = Vector3.Distance(startPos, endPos);

                float angle = startEndPosAngle + deltaAngle;

                // The drag length serves as the magnitude before forceMultiplier scaling.
                arrowVector = TrigonometryHelpers.CalculateVectorFromAngleAndDistance(angle, distance);

                finalArrowVector = new Vector2(arrowVector.x * forceMultiplier.x, arrowVector.y * forceMultiplier.y);

                maxArrowSpeed = Mathf.Min(finalArrowVector.magnitude, maxBowForce);

                // The rotated direction is kept and its length set to the capped speed; a scaled
                // magnitude of 30 with maxBowForce 20 gives length 20.
                arrowVector = arrowVector.normalized * maxArrowSpeed;
                FireArrow(angle, arrowVector, projectileGravityMultiplier, arrowLaunchXOffset, arrowLaunchYOffset, isJumpshot, isTnt, isMultipleShotActive, isQuickShot, arrowManagement);
            }
        }
        else
        {
            FireArrow(flyingAngle, arrowVector, projectileGravityMultiplier, arrowLaunchXOffset, arrowLaunchYOffset, isJumpshot, isTnt, IsMultipleShotActive, isQuickShot);
        }
    }
    #endregion

    void FireArrow(float firingAngle, Vector2 arrowVector, float projectileGravityMultiplier, float arrowLaunchXOffset, float arrowLaunchYOffset, bool isJumpshot, bool isTnt, bool isMultiple, bool isQuickShot, ProjectileGroup projectileGroup = null)
    {
        // z comes from this transform, while x and y are replaced outright, so the offsets are
        // world coordinates, not offsets from the archer.
        Vector3 currentPosition = transform.position;
        currentPosition.x = arrowLaunchXOffset;
        currentPosition.y = arrowLaunchYOffset;

        // The pooled prefab must carry ArrowWeaponController and ArcherArrowCustomPhysic, or the
        // GetComponent results below are null.
        GameObject arrowGO = PoolManager.Instance.ProjectilePool.GetObjectForType(arrowType, false);
        ArrowWeaponController arrowWeaponController = arrowGO.GetComponent<ArrowWeaponController>();

        //Init Arrow properties
        arrowWeaponController.Init();
        // Per-shot flags are set after Init on the reused pooled instance.
        arrowWeaponController.isTntArrow = isTnt;
        arrowWeaponController.isMultiple = isMultiple;

        arrowGO.transform.position = currentPosition;
        arrowGO.transform.SetParent(arrowContainer.transform);

        // Pooled arrows keep listeners from earlier use, so these are cleared first; single arrows
        // report their loss directly, grouped arrows through their group check.
        arrowWeaponController.OnProjectileLostEvent.RemoveAllListeners();
        if (!isMultiple)
        {
            arrowWeaponController.OnProjectileLostEvent.AddListener(OnProjectileLost);
        }
        else
        {
            arrowWeaponController.projectileGroupScript = projectileGroup;
            arrowWeaponController.projectileGroupScript.arrows.Add(arrowWeaponController);

            arrowWeaponController.OnProjectileLostEvent.AddListener(arrowWeaponController.CheckProjectileGroupBeforeCheckProjectileGroup);
        }

        // The third argument is true only strictly between 100 and 260 degrees; with Vector3.Angle
        // capped at 180, a single shot qualifies only for angles from just over 100 up to 180.
        arrowWeaponController.SetCurrentActionScoringData(currentPosition, isJumpshot, firingAngle > 100 && firingAngle < 260, isQuickShot);

        //Set the new vector and launch it !
        ArcherArrowCustomPhysic currentArrowPhysics = arrowGO.GetComponent<ArcherArrowCustomPhysic>();
        // y becomes vertical force and x horizontal speed on the custom physics.
        currentArrowPhysics.AppliedVerticalForce = arrowVector.y;
        currentArrowPhysics.AppliedHorizontalSpeed = arrowVector.x;

        currentArrowPhysics.GravityMultiplier = projectileGravityMultiplier;


        PoolableObject.Types sfxArrowType = PoolableObject.Types.SFX_arrowLaunch;
        // TNT arrows use the flame launch sound.
        if (isTnt)
        {
            sfxArrowType = PoolableObject.Types.SFX_arrowLaunch_flame;

        }
        var sfx = PoolManager.Instance.AudioPool.GetObjectForType(sfxArrowType, false);
        // The sound follows the arrow only if the pooled sound object has a followObject.
        if(sfx.GetComponent<followObject>() != null)
        {
            sfx.GetComponent<followObject>().objectToFollow = arrowGO;
        }
        
        sfx.GetComponent<SfxLauncher>().Play();


        // Raised once per arrow, so a volley raises it 1 + MultipleShotPowerUpNbAdditionalShots
        // times.
        OnArrowFiredEvent.Invoke();
    }

    void OnProjectileLost()
    {
        OnArrowLostEvent.Invoke();
    }

    public void DeleteAllArrow()
    {
        // Each child of arrowContainer is handed back to the projectile pool.
        for(int i = 0; i < arrowContainer.transform.childCount; ++i)
        {
            PoolManager.Instance.ProjectilePool.PoolObject(arrowContainer.transform.GetChild(i).gameObject);
        }
    }
}
