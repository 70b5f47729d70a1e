/*
 * Shows a floating "+score" label for one scoring action, sized by a feedback level and coloured
 * by headshot and dark-zone state, and destroys its own GameObject four seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoringPointFeedback : MonoBehaviour {

    // -----------------------------------  Public Attributes -----------------------------------
    public Text label;

    // -----------------------------------  Public interface -----------------------------------
    void Start()
    {
        // Invoke calls the private Destroy method by name; it removes the whole GameObject, not
        // just this component.
        Invoke("Destroy", 4f);
    }

    // -----------------------------------  Private interface -----------------------------------
    private void Destroy()
    {
        Destroy(this.gameObject);
    }

    public void SetScoreLabel(ScoringModel.ScoreUpdate scoreUpdate, int feedbackLevel, bool darkZone)
    {
        label.text = "+" + scoreUpdate.actionScore;
        // feedbackLevel indexes feedbackSizes and scales the label's parent, so it must be within
        // that array's range. The dark-zone colour overrides the headshot colour.
        label.transform.parent.localScale = GamePlayVariables.Instance.feedbackSizes[feedbackLevel];

        if (!darkZone)
        {
            if (!scoreUpdate.isHeadshot)
            {
                label.color = GamePlayVariables.Instance.feedbackColor;
            }
            else
            {
                label.color = GamePlayVariables.Instance.feedbackHeadshotColor;
            }
        }
        else
        {
            label.color = GamePlayVariables.Instance.feedbackDarkZoneColor;
        }
    }
}
