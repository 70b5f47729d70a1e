/*
 * Runs a countdown offer that ends in one of two events. OnReviveEvent carries the stored death
 * type when a rewarded video finishes. OnCancelReviveEvent is raised when time runs out, when the
 * player refuses or when the video does not finish. offerOpen guards the buttons and the
 * countdown, so only the first of these actions takes effect, and both endings deactivate the
 * canvas.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using SmartLocalization;

/// <summary>
/// Offers one revive for a rewarded video, with a countdown. The scene creates its canvas inactive: GameManager
/// shows it on death.
/// </summary>
public class ReviveMenu : MonoBehaviour
{
    public enum DeathType
    {
        Hazard,
        Enemy
    }

    [HideInInspector]
    public DeathUnityEvent OnReviveEvent = new DeathUnityEvent();
    [HideInInspector]
    public UnityEvent OnCancelReviveEvent = new UnityEvent();

    [SerializeField]
    private Text offerText;
    [SerializeField]
    private Text countdownText;
    [SerializeField]
    private Button acceptButton;
    [SerializeField]
    private Button refuseButton;
    [SerializeField]
    private float countdownDuration = 5f;

    private DeathType deathType;
    private float timeLeft;
    private bool offerOpen;

    void Awake()
    {
        acceptButton.onClick.AddListener(OnClickAccept);
        refuseButton.onClick.AddListener(OnClickRefuse);
    }

    public void StartReviveMenu(DeathType deathType)
    {
        this.deathType = deathType;
        timeLeft = countdownDuration;
        offerOpen = true;
        // Each call resets the countdown and reopens the offer, so the same menu can be shown
        // again for a later death.
        offerText.text = LanguageManager.Instance.GetTextValue("ReviveOffer");
        countdownText.text = string.Empty + Mathf.CeilToInt(timeLeft);
        acceptButton.interactable = true;
        refuseButton.interactable = true;
        acceptButton.Select();
    }

    void Update()
    {
        if (!offerOpen)
            return;

        // Unscaled time keeps the countdown running even when the game's time scale is slowed or
        // zero.
        timeLeft -= Time.unscaledDeltaTime;
        // Clamped so a long final frame, such as timeLeft -1.2, shows 0 instead of -1.
        countdownText.text = string.Empty + Mathf.CeilToInt(Mathf.Max(0f, timeLeft));
        if (timeLeft <= 0f)
            Cancel();
    }

    private void OnClickAccept()
    {
        if (!offerOpen)
            return;

        // The countdown stops while the video plays; its result closes the menu.
        offerOpen = false;
        acceptButton.interactable = false;
        refuseButton.interactable = false;
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = HandleShowResult });
    }

    private void OnClickRefuse()
    {
        if (offerOpen)
            Cancel();
    }

    private void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            // Counted only for a finished video; Skipped or Failed results go to Cancel below and
            // grant no revive.
            GamePlayVariables.Instance.pubReviveCount++;
            gameObject.SetActive(false);
            OnReviveEvent.Invoke(deathType);
        }
        else
        {
            Cancel();
        }
    }

    private void Cancel()
    {
        offerOpen = false;
        gameObject.SetActive(false);
        OnCancelReviveEvent.Invoke();
    }
}

[System.Serializable]
public class DeathUnityEvent : UnityEvent<ReviveMenu.DeathType> { }
