using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marks where the screen was touched, for a short time, while it is on (tutorial instructions).
/// </summary>
public class TouchFeedback : MonoBehaviour
{
    [SerializeField]
    private Image feedbackImage;
    [SerializeField]
    private float showDuration = 0.3f;

    private bool active;
    private float timeLeft;

    public void SetActive(bool active)
    {
        this.active = active;
        gameObject.SetActive(active);
        if (!active)
            feedbackImage.enabled = false;
    }

    /// <summary>
    /// The feedback's canvas is in screen space: its world position is the screen position.
    /// </summary>
    public void ShowTouchFeedback(Vector3 screenPosition)
    {
        if (!active)
            return;

        feedbackImage.transform.position = screenPosition;
        feedbackImage.enabled = true;
        timeLeft = showDuration;
    }

    void Update()
    {
        if (timeLeft <= 0f)
            return;

        timeLeft -= Time.unscaledDeltaTime;
        if (timeLeft <= 0f)
            feedbackImage.enabled = false;
    }
}
