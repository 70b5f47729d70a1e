/*
 * Toggles pause from one button: it shows the pause menu, and shows the debug panel only when
 * GamePlayVariables' debug mode is on, then tells listeners through OnPause or OnResume. The debug
 * buttons do not change game state themselves. Each one raises an event with the new value for
 * listeners to apply, then rebuilds the debug text. UpdateValue lets outside code push the current
 * difficulty, combo and extra stats into that text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The pause button in the top-right corner: pauses and resumes the run, and in debug mode fills the debug panel
/// whose buttons change invincibility, difficulty and combo.
/// </summary>
public class PauseHandler : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent OnPause = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnResume = new UnityEvent();
    [HideInInspector]
    public BoolUnityEvent OnInvincibleChange = new BoolUnityEvent();
    [HideInInspector]
    public IntUnityEvent OnDifficultyChange = new IntUnityEvent();
    [HideInInspector]
    public IntUnityEvent OnComboChange = new IntUnityEvent();

    [SerializeField]
    private Button pauseButton;
    // In screen pixels, anchored to the top-right corner.
    [SerializeField]
    private Vector2 pauseButtonSize = new Vector2(160f, 160f);
    [SerializeField]
    private GameObject pauseMenuObject;

    [Header("Debug panel")]
    [SerializeField]
    private GameObject debugPanel;
    [SerializeField]
    private Text debugText;
    [SerializeField]
    private Button invincibleButton;
    [SerializeField]
    private Button difficultyButton;
    [SerializeField]
    private Button comboButton;

    private int performanceLevel;
    private int consecutiveShots;
    private IDictionary<string, object> stats = new Dictionary<string, object>();

    /// <summary>
    /// Set only by Pause and Resume; OnClickButton reads it to choose which of the two to call.
    /// </summary>
    public bool inPause { get; private set; }

    /// <summary>
    /// Lower-left corner of the pause button: touches above and right of it belong to the button.
    /// </summary>
    public Vector2 buttonLimiteRelativeToUpRight
    {
        // Example: on a 1920x1080 screen with the default 160x160 size this gives (1760, 920).
        get { return new Vector2(Screen.width - pauseButtonSize.x, Screen.height - pauseButtonSize.y); }
    }

    void Awake()
    {
        pauseButton.onClick.AddListener(OnClickButton);
        invincibleButton.onClick.AddListener(OnClickInvincible);
        difficultyButton.onClick.AddListener(OnClickDifficulty);
        comboButton.onClick.AddListener(OnClickCombo);
    }

    public void OnClickButton()
    {
        if (inPause)
            Resume();
        else
            Pause();
    }

    public void Pause()
    {
        inPause = true;
        pauseMenuObject.SetActive(true);
        // Resume hides the debug panel again, so the panel is seen only while paused in debug
        // mode.
        debugPanel.SetActive(GamePlayVariables.Instance.debugMode);
        OnPause.Invoke();
    }

    public void Resume()
    {
        inPause = false;
        pauseMenuObject.SetActive(false);
        debugPanel.SetActive(false);
        OnResume.Invoke();
    }

    public void SetInteract(bool interactable)
    {
        pauseButton.interactable = interactable;
    }

    public void UpdateValue(int performanceLevel, int consecutiveShots, IDictionary<string, object> stats)
    {
        this.performanceLevel = performanceLevel;
        this.consecutiveShots = consecutiveShots;
        // The dictionary is kept by reference, so UpdateDebugText shows its contents as they are
        // when the text is rebuilt.
        this.stats = stats;
        UpdateDebugText();
    }

    private void UpdateDebugText()
    {
        string text = "Invincible: " + GamePlayVariables.Instance.invincible
            + "\nDifficulty: " + performanceLevel + "\nCombo: " + consecutiveShots;
        // Each stat adds its own line, with the key trimmed and the value in its default string
        // form.
        foreach (KeyValuePair<string, object> stat in stats)
            text += "\n" + stat.Key.Trim() + ": " + stat.Value;
        debugText.text = text;
    }

    private void OnClickInvincible()
    {
        // Listeners run before UpdateDebugText, so the text shows the new value only if one of
        // them has already set GamePlayVariables.Instance.invincible.
        OnInvincibleChange.Invoke(!GamePlayVariables.Instance.invincible);
        UpdateDebugText();
    }

    private void OnClickDifficulty()
    {
        // Counts on from the last value UpdateValue pushed, with no upper bound here; any range
        // check is up to the listener.
        performanceLevel++;
        OnDifficultyChange.Invoke(performanceLevel);
        UpdateDebugText();
    }

    private void OnClickCombo()
    {
        consecutiveShots++;
        OnComboChange.Invoke(consecutiveShots);
        UpdateDebugText();
    }
}
