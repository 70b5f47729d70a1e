/*
 * Reports contact between two recruitment zones: while enabled, entering another zone's trigger
 * raises OnRecruitmentZoneTriggerEntered with the other zone's owning character object. That
 * object is the GameObject of the nearest parent GenericCharacterStateController.
 */
using UnityEngine;
using UnityEngine.Events;

public class CharacterRecruitmentTrigger : MonoBehaviour
{
    /// <summary>
    /// Follows the component's enabled state, so trigger contacts are ignored while it is disabled.
    /// </summary>
    bool canBeTriggered;

    [HideInInspector]
    public GameObjectUnityEvent OnRecruitmentZoneTriggerEntered = new GameObjectUnityEvent();

    void OnEnable()
    {
        canBeTriggered = true;
    }

    void OnDisable()
    {
        canBeTriggered = false;
    }

    public GameObject GetRootCharacterObject()
    {
        // Needs a GenericCharacterStateController on this object or a parent.
        return GetComponentInParent<GenericCharacterStateController>().gameObject;

    }

    void OnTriggerEnter2D(Collider2D Other)
    {
        if (canBeTriggered)
        {
            // Only another recruitment zone is reported; any other collider is ignored.
            CharacterRecruitmentTrigger recruitmentZone = Other.gameObject.GetComponent<CharacterRecruitmentTrigger>();

            if (recruitmentZone != null)
                OnRecruitmentZoneTriggerEntered.Invoke(recruitmentZone.GetRootCharacterObject());
        }
    }
}
