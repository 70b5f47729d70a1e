/*
 * A two-step gesture tutorial driven by ProcessPlayerInput. In the Jump state, a right-side press
 * or tap schedules the switch to DragArrow after delayBeforeNextTutorial seconds, along with its
 * animator trigger. In DragArrow, the start and end of a drag raise dragTutorialStartedEvent and
 * tutorialCompletedEvent. No path leads back to Jump.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Lean;

using UnityEngine.Events;
using LeanTouchActionNameSpace;

public class TutorialScreen : MonoBehaviour {

    [HideInInspector]
    public UnityEvent dragTutorialStartedEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent tutorialCompletedEvent = new UnityEvent();

    private TutorialStates currentState;
    private Animator animator;

    [SerializeField]
    private float delayBeforeNextTutorial = 1.0f;

    private enum TutorialStates
    {
        Jump,
        DragArrow
    }

    // Use this for initialization
    void Start ()
    {
        currentState = TutorialStates.Jump;
        animator = GetComponent<Animator>();

	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void ProcessPlayerInput(TouchSpecifics gestureDetails)
    {
        switch (currentState)
        {
            case TutorialStates.Jump:
                // Wait for gesture to be completed
                if (gestureDetails.AlignmentRight)
                {
                    if (gestureDetails.TouchType == TouchTypes.Pressed || 
                        gestureDetails.TouchType == TouchTypes.Tapped)
                    {
                        // Only the first qualifying press schedules the switch; presses within the
                        // delay add none.
                        if (!IsInvoking("PlayDragState"))
                            Invoke("PlayDragState", delayBeforeNextTutorial);
                    }
                }
                break;

            case TutorialStates.DragArrow:
                // Wait for drag to be completed
                if (gestureDetails.TouchType == TouchTypes.TransformStarted)
                {
                    dragTutorialStartedEvent.Invoke();
                }
                else if (gestureDetails.TouchType == TouchTypes.TransformEnded)
                {
                    tutorialCompletedEvent.Invoke();
                }
                break;
        }
    }

    public void Hide()
    {
        // Only direct children are deactivated. This object and its Animator stay active.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    private void PlayDragState()
    {
        // The trigger and the state change happen together once the delay expires.
        animator.SetTrigger("PlayDragArrow");
        currentState = TutorialStates.DragArrow;
    }
}
