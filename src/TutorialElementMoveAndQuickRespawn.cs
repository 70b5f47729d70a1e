/*
 * Moves a tutorial object along the world's move direction while both its own flag and the world's
 * moving state allow it. Once it passes limitPosX it is sent back to respawnPosX and raises
 * OnResetEvent if the manager is still in the tutorial; otherwise it is destroyed. SetManager must
 * be called before the object crosses the limit.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Move left until X position and reset to a new positions
/// </summary>
public class TutorialElementMoveAndQuickRespawn : MonoBehaviour {

    [HideInInspector]
    public float respawnPosX = 30f;
    [HideInInspector]
    public float limitPosX = -16f;
    
    public UnityEvent OnResetEvent = new UnityEvent();

    private TutorialManager _tutoManager;
    private bool _canMove = true;

    public void SetManager(TutorialManager tutoScript)
    {
        _tutoManager = tutoScript;
    }

    public void EnableMove(bool active)
    {
        _canMove = active;
    }

    private void Update()
    {
        if (_canMove && GamePlayVariables.Instance.WorldIsMoving)
        {
            // The 1.1 factor makes the object move 10% faster than WorldSpeed alone, and it is
            // scaled by the bullet-time coefficient.
            transform.Translate(GamePlayVariables.Instance.WorldMoveDirection * 1.1f * GamePlayVariables.Instance.WorldSpeed * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef);
        }

        // The limit check runs even while movement is paused.
        if (transform.position.x < limitPosX)
        {
            if (_tutoManager.InTutorial)
            {
                transform.position = new Vector3(respawnPosX, transform.position.y, transform.position.z);
                OnResetEvent.Invoke();
            }
           else
            {
                Destroy(this.gameObject);
            }
        }
    }
}
