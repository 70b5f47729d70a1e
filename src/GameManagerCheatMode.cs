using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Debug keys: W stops or restarts the world, in debug mode only.
/// </summary>
public class GameManagerCheatMode : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent OnToggleWorldMoving = new UnityEvent();

    void Update()
    {
        if (GamePlayVariables.Instance.debugMode && Input.GetKeyDown(KeyCode.W))
            OnToggleWorldMoving.Invoke();
    }
}
