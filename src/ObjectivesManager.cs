using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The objectives, done in order a few at a time, and the player's level (objectives counted on the end screen).
/// Both the level and each done flag are kept in PlayerPrefs; a done flag is kept only with the level that counts it.
/// </summary>
public class ObjectivesManager : MonoBehaviour
{
    private const string OBJECTIVE_DONE_COUNT_KEY = "OBJECTIVE_DONE_COUNT";
    private const string OBJECTIVE_DONE_KEY_PREFIX = "OBJECTIVE_DONE_";

    [HideInInspector]
    public ObjectiveUnityEvent OnObjDoneInGameEvent = new ObjectiveUnityEvent();

    [SerializeField]
    private List<Objective> objectives;
    [SerializeField]
    private int currentObjectiveCount = 3;
    [SerializeField]
    private Text[] objectiveTexts;
    [SerializeField]
    private float showDuration = 5f;

    // One list for the whole scene: the pause menu and the end screen keep a reference to it.
    private List<Objective> currentObjectives = new List<Objective>();

    public List<Objective> CurrentObjectives
    {
        get { return currentObjectives; }
    }

    public int objectiveDoneCount
    {
        get { return PlayerPrefs.GetInt(OBJECTIVE_DONE_COUNT_KEY); }
        set
        {
            PlayerPrefs.SetInt(OBJECTIVE_DONE_COUNT_KEY, value);
            for (int i = 0; i < objectives.Count; i++)
                if (objectives[i].done)
                    PlayerPrefs.SetInt(OBJECTIVE_DONE_KEY_PREFIX + i, 1);
        }
    }

    public void Init()
    {
        for (int i = 0; i < objectives.Count; i++)
            objectives[i].done = PlayerPrefs.GetInt(OBJECTIVE_DONE_KEY_PREFIX + i) == 1;
        ResetAll();
    }

    /// <summary>
    /// The current objectives become the first ones not done yet.
    /// </summary>
    public void ResetAll()
    {
        currentObjectives.Clear();
        foreach (Objective objective in objectives)
        {
            if (currentObjectives.Count >= currentObjectiveCount)
                break;
            if (!objective.done)
                currentObjectives.Add(objective);
        }
    }

    /// <summary>
    /// Shows the current objectives on this canvas at the start of a run, then hides it.
    /// </summary>
    public void ShowObjectives()
    {
        Objective.ShowLabels(objectiveTexts, currentObjectives);
        CancelInvoke("HideObjectives");
        Invoke("HideObjectives", showDuration);
    }

    private void HideObjectives()
    {
        gameObject.SetActive(false);
    }

    public void CheckObjectiveDone(int kill, int head, int special, int distance, int combo, int jump, int quick,
        int reverse, int close, int longShot, int groupKill)
    {
        int[] counters = { kill, head, special, distance, combo, jump, quick, reverse, close, longShot, groupKill };
        foreach (Objective objective in currentObjectives)
        {
            if (!objective.done && counters[objective.counterIndex] >= objective.target)
            {
                objective.done = true;
                OnObjDoneInGameEvent.Invoke(objective);
            }
        }
    }
}

[System.Serializable]
public class ObjectiveUnityEvent : UnityEvent<Objective> { }
