/*
 * Forwards its two public calls to UnityEvents, so listeners can react to a phase number or to the
 * end of the tutorial.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialAnimationEvent : MonoBehaviour {

    [HideInInspector]
    public IntUnityEvent UpgradePhaseEvent;
    [HideInInspector]
    public UnityEvent TutoDoneEvent;

    public void UpgardePhase(int newPhase)
    {
        UpgradePhaseEvent.Invoke(newPhase);
    }
    public void TutorialFinished()
    {
        TutoDoneEvent.Invoke();
    }
}
