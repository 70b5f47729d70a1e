/*
 * Shows the paused run's counters and objectives, and forwards its two buttons: Resume calls the
 * PauseHandler directly, and Back raises OnClickBackEvent for outside code. GetObjInfo hands over
 * the objectives list, and each UpdateInfo redraws both the counter lines and the objective
 * labels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// The pause menu: the run's counters, the current objectives, a Resume and a Back button.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent OnClickBackEvent = new UnityEvent();

    [SerializeField]
    private PauseHandler pauseHandler;
    [SerializeField]
    private Button resumeButton;
    [SerializeField]
    private Button backButton;
    [SerializeField]
    private Text statsText;
    [SerializeField]
    private Text[] objectiveTexts;

    // In the order of UpdateInfo's arguments.
    private static readonly string[] STAT_KEYS = { "StatKill", "StatHead", "StatSpecial", "StatDistance", "StatCombo",
        "StatJump", "StatQuick", "StatReverse", "StatClose", "StatLong", "StatGroupKill" };

    /// <summary>
    /// Starts empty, so UpdateInfo before GetObjInfo hides every objective text.
    /// </summary>
    private List<Objective> objectives = new List<Objective>();

    void Awake()
    {
        resumeButton.onClick.AddListener(pauseHandler.Resume);
        backButton.onClick.AddListener(() => OnClickBackEvent.Invoke());
    }

    public void GetObjInfo(List<Objective> objectives)
    {
        // Keeps the caller's list itself, so later changes to it show on the next UpdateInfo.
        this.objectives = objectives;
    }

    public void UpdateInfo(int kill, int head, int special, int distance, int combo, int jump, int quick, int reverse,
        int close, int longShot, int groupKill)
    {
        int[] counters = { kill, head, special, distance, combo, jump, quick, reverse, close, longShot, groupKill };
        string text = string.Empty;
        for (int i = 0; i < counters.Length; i++)
            text += (i > 0 ? "\n" : string.Empty) + LanguageManager.Instance.GetTextValue(STAT_KEYS[i]) + ": " + counters[i];
        statsText.text = text;

        Objective.ShowLabels(objectiveTexts, objectives);
    }

    public void SetSortingOrder(int order)
    {
        GetComponent<Canvas>().sortingOrder = order;
    }
}
