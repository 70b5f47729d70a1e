using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bonus notice shown for a while; its end is announced so its owner can pool it.
/// </summary>
public class ScoringFeedbackDisplay : MonoBehaviour
{
    public enum FeedbackAnimType
    {
        bonusPoints
    }

    [HideInInspector]
    public GameObjectUnityEvent FeedbackDisplayEndedEvent = new GameObjectUnityEvent();

    [SerializeField]
    private Text label;
    // Plays the animation named after the FeedbackAnimType.
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private float displayDuration = 2f;

    public void DisplayFeedback(string text, Color outlineColor, FeedbackAnimType type)
    {
        label.text = text;
        label.color = outlineColor;
        animator.SetTrigger(type.ToString());
        CancelInvoke("EndDisplay");
        Invoke("EndDisplay", displayDuration);
    }

    private void EndDisplay()
    {
        FeedbackDisplayEndedEvent.Invoke(gameObject);
    }
}
