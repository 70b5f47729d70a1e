/*
 * Shows one row of the shot history. UpdateDetail sets its label, icon and colours, fades both in
 * and starts a two-second countdown. When the countdown runs out, Update disables the component
 * and fades the row out over one second; ShotHistoric restarts it through UpdateTimer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShotDetail : MonoBehaviour
{

    [SerializeField]
    Sprite headShotIcon;
    [SerializeField]
    Sprite objectiveIcon;

    Image icon;
    Text label;
    float showDuration = 2;

    void Start()
    {
        icon = transform.Find("HeadShotIcon").GetComponent<Image>();
        label = transform.Find("Label").GetComponent<Text>();
        // Zero at Start makes the first Update disable the component and fade the row out, so rows
        // start hidden until used.
        showDuration = 0;
    }

    public void UpdateDetail(string newLabel, bool isHeadshot, int feedbackLevel, bool darkZone, bool objectiveDone)
    {
        this.enabled = true;
        UpdateTimer();
        label.text = newLabel;
        // The headshot sprite is the default, and an objective overrides it; otherwise the icon
        // shows only for headshots. Objective colour takes precedence over dark zone, which takes
        // precedence over headshot.
        icon.sprite = headShotIcon;

        if (objectiveDone)
        {
            icon.sprite = objectiveIcon;
            icon.enabled = true;
            label.color = GamePlayVariables.Instance.objectiveColor;
            icon.color = GamePlayVariables.Instance.objectiveColor;

        }
        else if (!darkZone)
        {
            icon.enabled = isHeadshot;
            
            if (!isHeadshot)
            {
                label.color = GamePlayVariables.Instance.feedbackColor;
                icon.color = GamePlayVariables.Instance.feedbackColor;
            }
            else
            {
                label.color = GamePlayVariables.Instance.feedbackHeadshotColor;
                icon.color = GamePlayVariables.Instance.feedbackHeadshotColor;
            }
        }
        else
        {
            icon.enabled = isHeadshot;
            label.color = GamePlayVariables.Instance.feedbackDarkZoneColor;
            icon.color = GamePlayVariables.Instance.feedbackDarkZoneColor;
        }

        label.CrossFadeAlpha(1, 0.5f, true);
        icon.CrossFadeAlpha(1, 0.5f, true);
    }

    public void UpdateTimer()
    {
        showDuration = 2;
    }

    void Update()
    {
        if (showDuration > 0)
        {
            showDuration -= Time.deltaTime;
        }
        else
        {
            // Disabling stops Update, so the fade-out starts once per countdown.
            this.enabled = false;
            label.CrossFadeAlpha(0, 1, true);
            icon.CrossFadeAlpha(0, 1, true);
        }
    }

    public void HideDetail()
    {
        // Unlike the timed fade, this hides the row at once by zeroing the colour alpha.
        this.enabled = false;
        showDuration = 0;
        label.color = new Color(label.color.r, label.color.g, label.color.b, 0);
        icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0);
    }
}
