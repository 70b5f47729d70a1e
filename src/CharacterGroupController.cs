/*
 * Keeps an ordered team of character controllers whose first entry is the leader, and forwards
 * their events upward. Start hooks the initial leader's selection change, the archer's fire, lost
 * and jump events, and every member's dying and death events. On a leader change, the selected
 * character receives the landing listener and becomes the camera target. FixedUpdate pushes the
 * leader's vertical force to the camera on each physics step. Right-side presses or taps make the
 * leader jump, and any one member starting to die ends the group through OnAllVikingsAreDeadEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CharacterGroupController : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent SelectGroupEvent = new UnityEvent();
    [HideInInspector]
    public DeathUnityEvent OnAllVikingsAreDeadEvent = new DeathUnityEvent();
    [HideInInspector]
    public UnityEvent OnProjectileFiredEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnProjectileLostEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnLeaderChangedEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnPlayerJumpEvent = new UnityEvent();
    /// <summary>
    /// Target order for SortCurrentTeamFollowingRefList; each matching member is moved to the end
    /// of Vikings in this order.
    /// </summary>
    [SerializeField]
    PoolableObject.Types[] VikingsRefList;
    /// <summary>
    /// Entry 0 is the leader; Start throws if the list holds no one.
    /// </summary>
    [SerializeField]
    List<GenericCharacterStateController> Vikings;
    CameraFollowPlayer cameraFollowPlayer;

    public GenericCharacterStateController Leader
    {
        get
        {
            GenericCharacterStateController leader = null;
            if (Vikings != null && Vikings.Count > 0)
            {
                leader = Vikings[0];
            }

            return leader;
        }
    }

    /// <summary>
    /// Scans the list on every access and returns the first berserker, or null.
    /// </summary>
    BerserkerCharacterStateController berserker
    {
        get
        {
            BerserkerCharacterStateController bersekerLeader = null;

            foreach (GenericCharacterStateController viking in Vikings)
            {
                if (viking is BerserkerCharacterStateController)
                {
                    bersekerLeader = (BerserkerCharacterStateController)viking;
                    break;
                }
            }

            return bersekerLeader;
        }
    }

    /// <summary>
    /// Scans the list on every access and returns the first archer, or null; TryReleaseAim and
    /// Start rely on it.
    /// </summary>
    ArcherCharacterStateController archer
    {
        get
        {
            ArcherCharacterStateController archerLeader = null;

            foreach (GenericCharacterStateController viking in Vikings)
            {
                if (viking is ArcherCharacterStateController)
                {
                    archerLeader = (ArcherCharacterStateController)viking;
                    break;
                }
            }

            return archerLeader;
        }
    }

    #region MonoBehaviour CallBacks
    void Awake()
    {
        // Needs a scene object named "MainCamera" that carries a CameraFollowPlayer.
        cameraFollowPlayer = GameObject.Find("MainCamera").GetComponent<CameraFollowPlayer>();
    }

    // Use this for initialization
    void Start()
    {
        //At start : Leader is the first character in the current team.
        Vikings[0].OnCharacterSelectionChangedEvent.AddListener(OnVikingLeaderChanged);

        GenericCharacterStateController leader = Leader;
        if (leader != null)
        {
            GameObject leaderGO = leader.gameObject;
            // Runs once right away so the camera target and landing listener are set before any
            // selection change.
            OnVikingLeaderChanged();
            // Archer events are forwarded only when the team has an archer.
            if (archer != null)
            {
                archer.ArcherBowStateController.OnProjectileFiredEvent.AddListener(OnProjectileFired);
                archer.OnPlayerJumpEvent.AddListener(OnPlayerJump);
                archer.ArcherBowStateController.OnProjectileLostEvent.AddListener(OnProjectileLost);
            }
        }
        else
        {
            throw new MissingReferenceException("There is no Viking at start!");
        }

        // Every member's dying goes to OnVikingIsDying, so a single death ends the whole group.
        foreach (GenericCharacterStateController viking in Vikings)
        {
            viking.OnCharacterIsDying.AddListener(OnVikingIsDying);
            viking.OnCharacterIsDead.AddListener(OnVikingIsDead);
        }
    }

    private void FixedUpdate()
    {
        GenericCharacterStateController leader = Leader;
        if (leader != null)
        {
            // The camera receives the leader's vertical force on each physics step;
            // LeaderHasLanded resets it to 0.
            cameraFollowPlayer.CurrentVerticalForce = leader.CurrentVerticalForce;
        }
    }
    #endregion

    public void StopWalking()
    {
        foreach (GenericCharacterStateController viking in Vikings)
        {
            viking.CharacterIsMovingForward = false;
        }
    }

    public void StartWalking()
    {
        foreach (GenericCharacterStateController viking in Vikings)
        {
            viking.CharacterIsMovingForward = true;
        }
    }

    #region Player Input Processing
    /// <summary>
    /// Only touches on the right side of the screen trigger a jump, and only on a press or tap.
    /// </summary>
    public void ProcessPlayerInput(TouchSpecifics gestureDetails)
    {
        // Other alignments and touch types are ignored, and the jump is only a request:
        // TryStateChange may refuse it.
        if (gestureDetails.AlignmentRight && Leader != null)
        {
            if (gestureDetails.TouchType == TouchTypes.Pressed || gestureDetails.TouchType == TouchTypes.Tapped)
            {
                Leader.TryStateChange(GenericCharacterStateController.CharacterStates.jumping);
            }
        }
    }

    #endregion

    public void OnVikingIsDead(GameObject deadVikingGO)
    {
        // Only detaches this handler from the dead member; no event is raised here.
        GenericCharacterStateController viking = deadVikingGO.GetComponent<GenericCharacterStateController>();

        viking.OnCharacterIsDead.RemoveListener(OnVikingIsDead);
    }

    public PoolableObject.Types[] GetCurrentTeamTypes()
    {
        // The result follows the current list order, with index 0 the leader; each member needs a
        // PoolableObject.
        int count = Vikings.Count;
        PoolableObject.Types[] TypesArray = new PoolableObject.Types[count];
        for (int i = 0; i < count; i++)
        {
            TypesArray[i] = Vikings[i].GetComponent<PoolableObject>().PrefabType;
        }

        return TypesArray;
    }

    #region Cameras
    /// <summary>
    /// Subscribed only on selected members; the landing position is read from Leader, the first
    /// list entry.
    /// </summary>
    void LeaderHasLanded()
    {
        cameraFollowPlayer.CurrentVerticalForce = 0;
        cameraFollowPlayer.lastLandedPos = Leader.lastLandedPosY;
    }
    #endregion

    /// <summary>
    /// One member starting to die is reported as the whole group dead, carrying that member's
    /// deathType.
    /// </summary>
    void OnVikingIsDying(GameObject deadVikingGO)
    {
        GenericCharacterStateController viking = deadVikingGO.GetComponent<GenericCharacterStateController>();

        OnAllVikingsDead(viking.deathType);
    }

    void OnVikingLeaderChanged()
    {
        GenericCharacterStateController oldLeader = Leader;

        //Listen to new LeaderEvent
        foreach (GenericCharacterStateController viking in Vikings)
        {
            // Each selected member gets the landing listener and becomes the camera target, so if
            // several are selected the last one in list order keeps the camera.
            if (viking.characterSelectableScript.Selected)
            {
                viking.OnCharacterHasLandedEvent.AddListener(LeaderHasLanded);
                viking.CalculateCurrentState();
                cameraFollowPlayer.CameraTargetToFollow = viking.gameObject;
            }
            else
            {
                viking.OnCharacterHasLandedEvent.RemoveListener(LeaderHasLanded);
            }

        }

        OnLeaderChangedEvent.Invoke();
    }

    void OnAllVikingsDead(ReviveMenu.DeathType deathType)
    {
        //Stop camera from following character
        cameraFollowPlayer.ResetTargetLandedPosition();

        // The target landing position is reset and following stopped before the smoothing is
        // restored and listeners are told.
        cameraFollowPlayer.CameraFollowingActive = false;

        //Get back to old smooth speed
        cameraFollowPlayer.SetSmoothValue(GamePlayVariables.Instance.softLerpSmoothForTargetFollowing);

        OnAllVikingsAreDeadEvent.Invoke(deathType);
    }

    void SortCurrentTeamFollowingRefList()
    {
        GenericCharacterStateController oldLeader = Leader;

        // Example: with [A,B,C] and a reference list [C,A], C moves to the end giving [A,B,C],
        // then A gives [B,C,A]; members missing from the reference list drift to the front.
        for (int i = 0; i < VikingsRefList.Length; ++i)
        {
            PoolableObject.Types vikingType = VikingsRefList[i];
            GenericCharacterStateController vikingMovingScript = FindVikingByType(vikingType);
            if (vikingMovingScript != null)
            {
                Vikings.Remove(vikingMovingScript);
                Vikings.Add(vikingMovingScript);
            }
        }

        // Only a change in the first entry re-runs OnVikingLeaderChanged.
        if (Leader != oldLeader)//Notify all if leader has changed
        {
            OnVikingLeaderChanged();
        }
    }

    /// <summary>
    /// Returns the first member whose PrefabType matches, or null.
    /// </summary>
    GenericCharacterStateController FindVikingByType(PoolableObject.Types vikingType)
    {
        GenericCharacterStateController vikingMovingScript = null;
        //Find the viking in the Vikings List
        foreach (GenericCharacterStateController viking in Vikings)
        {
            if (viking.GetComponent<PoolableObject>().PrefabType == vikingType)
            {
                vikingMovingScript = viking;
                break;
            }
        }

        return vikingMovingScript;
    }

    void OnProjectileFired()
    {
        OnProjectileFiredEvent.Invoke();
    }

    void OnProjectileLost()
    {
        OnProjectileLostEvent.Invoke();
    }

    void OnPlayerJump()
    {
        OnPlayerJumpEvent.Invoke();
    }

    public void OnMultiplierChanged(int multiplier)
    {
        // Only the leader receives multiplier changes.
        if (Leader != null)
        {
            Leader.OnMultiplierChanged(multiplier);
        }
    }

    public void SetTutorial(bool active)
    {
        // Only the leader is put into or out of tutorial mode.
        Leader.SetIsInTutorial(active);
    }

    public void Select()
    {
        // CharacterSelectable.Init subscribes its SelectCharacter here, so this completes a
        // pending selection.
        SelectGroupEvent.Invoke();
    }

    public void TryReleaseAim()
    {
        // Routed to the first archer's bow state controller.
        archer.ArcherBowStateController.TryReleaseAim();
    }
}
