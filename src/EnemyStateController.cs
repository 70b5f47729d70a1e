using UnityEngine;

/// <summary>
/// The state of an enemy: flying while alive, then dying and dead.
/// </summary>
public class EnemyStateController : MonoBehaviour
{
    public enum EnemyStates
    {
        flying,
        dying,
        dead
    }

    [HideInInspector]
    public EnemyStates CurrentState = EnemyStates.flying;

    public virtual void TryStateChange(EnemyStates newState)
    {
        CurrentState = newState;
    }
}
