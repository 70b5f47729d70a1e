using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sits on an object with a trigger collider and reports each object that enters it, so the owner of a group of
/// colliders (an enemy's head and body, an item of a brick) can react.
/// </summary>
public class ColliderManagementBehaviour : MonoBehaviour
{
    [HideInInspector]
    public GameObjectUnityEvent OnColliderTriggerEnteredEvent = new GameObjectUnityEvent();

    void OnTriggerEnter2D(Collider2D Other)
    {
        OnColliderTriggerEnteredEvent.Invoke(Other.gameObject);
    }
}

[System.Serializable]
public class GameObjectUnityEvent : UnityEvent<GameObject> { }
