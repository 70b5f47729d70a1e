/*
 * Raises OnHazardColliderTriggered for each 2D trigger entry, passing the GameObject of the
 * collider that entered; the listeners decide what the contact means.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class HazardWeaponCollision : ColliderManagementBehaviour
{
    #region Variables

    [HideInInspector]               public GameObjectUnityEvent OnHazardColliderTriggered = new GameObjectUnityEvent( );
    
    #endregion
    
#region Unity Lifecycle
    
    void OnTriggerEnter2D( Collider2D Other )
    {
        OnHazardColliderTriggered.Invoke( Other.gameObject );
    }
    
#endregion

}
