/*
 * Drives one character slot of the selection screen. Init wires the slot's button and group event,
 * sets its animator state, and selects the slot when its index matches the stored
 * lastPlayerCharacterIndex. For a real unlocked character, a click hands the group to
 * OnSetNewCharacterEvent; placeholder or locked slots select themselves directly. SelectCharacter
 * copies that index's tuning into GamePlayVariables, clears every slot through the parent
 * CharacterSelect, marks this one selected, turns its scripts on and raises
 * OnSelectionChangedEvent. Lock and Unlock switch the group and its visuals, except on
 * update-gated slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CharacterSelectable : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent OnSelectionChangedEvent = new UnityEvent();

    [HideInInspector]
    public CharacterGroupUnityEvent OnSetNewCharacterEvent = new CharacterGroupUnityEvent();

    /// <summary>
    /// When true, Lock, Unlock and DisableCharacterGroup do nothing, and Init does not listen to
    /// the group.
    /// </summary>
    [HideInInspector]
    public bool updateNeededToUnlock;

    /// <summary>
    /// Picks the tuning set in SetNewGamePlayVariableValue (0 to 3) and is compared with
    /// lastPlayerCharacterIndex.
    /// </summary>
    [HideInInspector]
    public int index;

    [SerializeField]
    bool selected;

    [HideInInspector]
    public bool locked = true;

    /// <summary>
    /// The setter also drives the animator's "selected" bool, so _canvasAnimator must be assigned
    /// before it is set.
    /// </summary>
    public bool Selected
    {
        get
        {
            return selected;
        }

        set
        {
            selected = value;
            _canvasAnimator.SetBool("selected", selected);
        }
    }

    [HideInInspector]
    public int objectiveNeededToUnlock;

    [SerializeField]
    List<GameObject> renderGameObjects;

    [SerializeField]
    List<GameObject> scriptsGameObjects;

    [SerializeField]
    CharacterGroupController characterGroupControllerScript;

    [SerializeField]
    Animator _canvasAnimator;

    [SerializeField]
    Text _textObjCount;

    [SerializeField]
    Image _cursor;

    public Button vikingButton;

    CharacterSelect _characterSelectScript;

    /// <summary>
    /// Must run before clicks are handled; vikingButton, _textObjCount and _canvasAnimator must be
    /// assigned.
    /// </summary>
    public void Init()
    {
        //allow the character group to select himself
        if (!updateNeededToUnlock && characterGroupControllerScript != null)
        {
            characterGroupControllerScript.SelectGroupEvent.AddListener(SelectCharacter);
        }

        //get the character select script
        _characterSelectScript = GetComponentInParent<CharacterSelect>();

        //listen to click
        vikingButton.onClick.AddListener(Click);

        //set the text
        _textObjCount.text = "" + objectiveNeededToUnlock;

        //set the update / locked array
        _canvasAnimator.SetBool("update", updateNeededToUnlock);
        _canvasAnimator.SetBool("locked", locked);
        _canvasAnimator.SetTrigger("Init");
        _canvasAnimator.SetBool("selected", selected);

        // The matching slot is selected, and every other slot only unselects itself.
        if (GamePlayVariables.Instance.lastPlayerCharacterIndex == index)
        {
            SetNewSelection();
        }
        else
        {
            UnSelectCharacter();
        }

    }

    /// <summary>
    /// Only hides the cursor image; selection is unchanged.
    /// </summary>
    public void SetOnlyPlayableCharacter()
    {
        _cursor.enabled = false;
    }

    /// <summary>
    /// On update-gated slots the locked flag and visuals stay as they are.
    /// </summary>
    public void Lock()
    {
        if (!updateNeededToUnlock)
        {
            //desactivate script
            locked = true;
            if (characterGroupControllerScript != null)
            {
                characterGroupControllerScript.enabled = false;
            }


            foreach (GameObject go in renderGameObjects)
            {
                go.SetActive(false);
            }

            _canvasAnimator.SetBool("locked", true);
            _canvasAnimator.SetTrigger("Init");
        }
    }

    public void Unlock()
    {
        if (!updateNeededToUnlock)
        {
            locked = false;
            if (characterGroupControllerScript != null)
            {
                characterGroupControllerScript.enabled = true;
            }

            foreach (GameObject go in renderGameObjects)
            {
                go.SetActive(true);
            }

            _canvasAnimator.SetBool("locked", false);
            _canvasAnimator.SetTrigger("Init");
        }
    }

    void ShowObjective()
    {
        _canvasAnimator.SetTrigger("Objective");
    }

    /// <summary>
    /// A locked slot plays its objective animation instead; clicking the slot already selected does
    /// nothing.
    /// </summary>
    void Click()
    {
        if (!locked)
        {
            if (!Selected)
            {
                SetNewSelection();
            }
        }
        else
        {
            ShowObjective();
        }
    }

    public void SetNewSelection()
    {
        //if character is unlocked, active the script
        if (!locked && !updateNeededToUnlock)
        {
            // Selection finishes later, when the group's Select raises SelectGroupEvent, which
            // Init tied to SelectCharacter.
            OnSetNewCharacterEvent.Invoke(characterGroupControllerScript);
        }
        else
        {
            //this is a "fake" character with the question mark. Activate the script so the characterselect script can sort things alright.
            SelectCharacter();
        }
    }

    /// <summary>
    /// Only this slot is cleared; other slots are left as they are.
    /// </summary>
    public void UnSelectCharacter()
    {
        //calculate selection
        Selected = false;

        //deactivate all scripts
        foreach (GameObject go in scriptsGameObjects)
        {
            go.SetActive(false);
        }
    }

    public void DisableButton()
    {
        if(vikingButton != null)
        {
            vikingButton.enabled = false;
        }
    }

    /// <summary>
    /// Order: tuning is copied first, UnselectAll clears other slots before this one is marked, and
    /// the stored index lets the next Init reselect this slot.
    /// </summary>
    void SelectCharacter()
    {
        //set the required variables
        SetNewGamePlayVariableValue();

        //calculate selection
        _characterSelectScript.UnselectAll();
        Selected = true;
        GamePlayVariables.Instance.lastPlayerCharacterIndex = index;

        //activate all scripts
        foreach (GameObject go in scriptsGameObjects)
        {
            go.SetActive(true);
        }

        //announce new selection
        OnSelectionChangedEvent.Invoke();
    }

    public void DisableCharacterGroup()
    {
        if (!updateNeededToUnlock && characterGroupControllerScript != null)
        {
            characterGroupControllerScript.enabled = false;
        }
    }

    /// <summary>
    /// Changes only the animator bool; the selected field keeps its value.
    /// </summary>
    public void HideCursor()
    {
        _canvasAnimator.SetBool("selected", false);
    }

    /// <summary>
    /// Indexes outside 0 to 3 keep the values set by the previous selection.
    /// </summary>
    void SetNewGamePlayVariableValue()
    {
        if (index == 0)
        {
            GamePlayVariables.Instance.minDelayBetweenShots = GamePlayVariables.Instance.nottMinDelayBetweenShots;
            GamePlayVariables.Instance.forceMultiplier = GamePlayVariables.Instance.nottForceMultiplier;
            GamePlayVariables.Instance.maxBowForce = GamePlayVariables.Instance.nottMaxBowForce;
            GamePlayVariables.Instance.projectileGravityMultiplier = GamePlayVariables.Instance.nottProjectileGravityMultiplier;
            GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve = GamePlayVariables.Instance.nottJumpVerticalForceOverTimeCurve;
            
        }
        else if (index == 1)
        {
            GamePlayVariables.Instance.minDelayBetweenShots = GamePlayVariables.Instance.crossbowMinDelayBetweenShots;
            GamePlayVariables.Instance.forceMultiplier = GamePlayVariables.Instance.crossbowForceMultiplier;
            GamePlayVariables.Instance.maxBowForce = GamePlayVariables.Instance.crossbowMaxBowForce;
            GamePlayVariables.Instance.projectileGravityMultiplier = GamePlayVariables.Instance.crossbowProjectileGravityMultiplier;
            GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve = GamePlayVariables.Instance.crossbowJumpVerticalForceOverTimeCurve;
        }
        else if (index == 2)
        {
            GamePlayVariables.Instance.minDelayBetweenShots = GamePlayVariables.Instance.berserkMinDelayBetweenShots;
            GamePlayVariables.Instance.forceMultiplier = GamePlayVariables.Instance.berserkForceMultiplier;
            GamePlayVariables.Instance.maxBowForce = GamePlayVariables.Instance.berserkMaxBowForce;
            GamePlayVariables.Instance.projectileGravityMultiplier = GamePlayVariables.Instance.berserkProjectileGravityMultiplier;
            GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve = GamePlayVariables.Instance.berserkJumpVerticalForceOverTimeCurve;
        }
        else if (index == 3)
        {
            
            GamePlayVariables.Instance.minDelayBetweenShots = GamePlayVariables.Instance.oldManMinDelayBetweenShots;
            GamePlayVariables.Instance.forceMultiplier = GamePlayVariables.Instance.oldManForceMultiplier;
            GamePlayVariables.Instance.maxBowForce = GamePlayVariables.Instance.oldManMaxBowForce;
            GamePlayVariables.Instance.projectileGravityMultiplier = GamePlayVariables.Instance.oldManProjectileGravityMultiplier;
            GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve = GamePlayVariables.Instance.oldManJumpVerticalForceOverTimeCurve;
            
        }

    }
}

/// <summary>
/// Concrete serializable subclass so a UnityEvent carrying a CharacterGroupController can be stored
/// and shown by Unity.
/// </summary>
[System.Serializable]
public class CharacterGroupUnityEvent : UnityEvent<CharacterGroupController> { }
