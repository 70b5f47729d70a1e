using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// End of run screen: score and best, coins, the run stats against the best run, the objectives and the level
/// counted up once per objective done in the run.
/// </summary>
public class EndScreen : MonoBehaviour
{
    private const string PARTY_PLAYED_COUNT_KEY = "PARTY_PLAYED_COUNT";

    public static EndScreen Instance;

    [HideInInspector]
    public IntUnityEvent OnNewBestScore = new IntUnityEvent();
    [HideInInspector]
    public IntUnityEvent OnObjectiveCountUpEvent = new IntUnityEvent();
    [HideInInspector]
    public UnityEvent OnRestartButtonClicked = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnQuitButtonClicked = new UnityEvent();

    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text bestScoreText;
    [SerializeField]
    private Text newBestText;
    [SerializeField]
    private Text runCoinText;
    [SerializeField]
    private Text totalCoinText;
    // kill, head, special, distance, combo
    [SerializeField]
    private Text[] statTexts;
    [SerializeField]
    private Text[] objectiveTexts;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text newCharacterText;
    [SerializeField]
    private Button restartButton;
    [SerializeField]
    private Button quitButton;
    [SerializeField]
    private float countUpDelay = 0.5f;

    private static readonly string[] STAT_KEYS = { "StatKill", "StatHead", "StatSpecial", "StatDistance", "StatCombo" };

    private Animator animator;
    private int level;
    private int objectivesDoneThisRun;
    private int objectiveCountTarget;

    public int PartyPlayedCount
    {
        get { return PlayerPrefs.GetInt(PARTY_PLAYED_COUNT_KEY); }
        set { PlayerPrefs.SetInt(PARTY_PLAYED_COUNT_KEY, value); }
    }

    void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
        restartButton.onClick.AddListener(() => OnRestartButtonClicked.Invoke());
        quitButton.onClick.AddListener(() => OnQuitButtonClicked.Invoke());
    }

    public void SetScore(int current, int best, int previousBest)
    {
        scoreText.text = string.Empty + current;
        bestScoreText.text = LanguageManager.Instance.GetTextValue("BestScore") + ": " + best;
        bool newBest = current > previousBest;
        newBestText.text = LanguageManager.Instance.GetTextValue("NewBestScore");
        newBestText.enabled = newBest;
        if (newBest)
            OnNewBestScore.Invoke(current);
    }

    /// <summary>
    /// totalCoin is the total before this run's coins are banked, so the new total is shown.
    /// </summary>
    public void SetCoin(int runCoin, int totalCoin)
    {
        runCoinText.text = "+" + runCoin;
        totalCoinText.text = string.Empty + (totalCoin + runCoin);
    }

    public void SetStats(int kill, int head, int special, int distance, int combo,
        int bestKill, int bestHead, int bestSpecial, int bestDistance, int bestCombo)
    {
        int[] run = { kill, head, special, distance, combo };
        int[] best = { bestKill, bestHead, bestSpecial, bestDistance, bestCombo };
        for (int i = 0; i < statTexts.Length; i++)
            statTexts[i].text = LanguageManager.Instance.GetTextValue(STAT_KEYS[i]) + ": " + run[i] + " (" + best[i] + ")";
    }

    /// <summary>
    /// The current objectives were chosen at the start of the run, so the done ones among them were done in it.
    /// </summary>
    public void GetObjectiveInfos(List<Objective> objectives, int objectiveDoneCount, int objectiveCountTarget)
    {
        level = objectiveDoneCount;
        this.objectiveCountTarget = objectiveCountTarget;
        objectivesDoneThisRun = objectives.FindAll(o => o.done).Count;
        Objective.ShowLabels(objectiveTexts, objectives);
        levelText.text = "Lvl " + level;
        newCharacterText.enabled = false;
    }

    public void StartEndScreenAnimation()
    {
        PartyPlayedCount++;
        animator.SetTrigger("Show");
        StartCoroutine(CountObjectivesUp());
    }

    public void ResetEndScreenAnimator()
    {
        animator.ResetTrigger("Show");
    }

    /// <summary>
    /// The full count is saved at once, so that leaving the end screen early keeps it; the text counts it up.
    /// </summary>
    private IEnumerator CountObjectivesUp()
    {
        if (objectivesDoneThisRun > 0)
            OnObjectiveCountUpEvent.Invoke(level + objectivesDoneThisRun);
        for (int i = 0; i < objectivesDoneThisRun; i++)
        {
            yield return new WaitForSeconds(countUpDelay);
            level++;
            levelText.text = "Lvl " + level;
            // Reaching the objective count of the next locked character unlocks it at the next menu.
            if (level == objectiveCountTarget)
            {
                newCharacterText.text = LanguageManager.Instance.GetTextValue("NewCharacterUnlocked");
                newCharacterText.enabled = true;
            }
        }
    }
}
