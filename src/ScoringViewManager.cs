/*
 * Drives the in-game scoring HUD: score text, the coin counter and per-action feedback. Start
 * creates a CoinContainer parent for spawned coins and an empty target object that Update keeps at
 * a fixed spot near the screen's top-left. Each spawned coin is given that target, and each time
 * its CoinGetToHudEvent fires the HUD count rises by one. Point labels and bonus popups come from
 * the scoring feedback pool, shot labels go to the ShotHistoric child, and its headshot event is
 * raised again as OnHeadShotEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScoringViewManager : MonoBehaviour
{
    // -----------------------------------  Public Attributes -----------------------------------
    public Text scoreText;
    public Text lvlText;
    public Text coinText;
    public Text gainedCoinText;
    public Animator animator;
    public Animator coinAnimator;
    [HideInInspector]
    public UnityEvent OnHeadShotEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnCoinInHudResetEvent = new UnityEvent();

    // -----------------------------------  Private Attributes -----------------------------------
    private Vector3 _coinHudpositionInWorld;
    private ComboFeedback comboFeedBackScript;
    private ShotHistoric shotHistoricScript;
    private static readonly string CURRENT_SCORE_PREFIX_TEXT = string.Empty;
    private static readonly Color ACTION_FEEDBACK_OUTLINE_COLOR = new Color(1f, 1f, 1f, 1f);
    private static readonly Color COMBO_FEEDBACK_OUTLINE_COLOR = new Color(0.83f, 1f, 1f, 0.47f);
    private static readonly Color COMBO_RESET_FEEDBACK_OUTLINE_COLOR = new Color(0.76f, 0f, 0f, 1f);
    private static readonly Color BONUS_FEEDBACK_OUTLINE_COLOR = new Color(0.84f, 0.85f, 0.69f, 1f);
    [HideInInspector]
    public bool isInDarkZone;
    private int _currentCoinInHud;
    private GameObject _coinContainer;
    [SerializeField]
    private Camera _cam;
    [SerializeField]
    private RectTransform _coinRect;
    private GameObject _coinTargetInHudObj;

    void Start()
    {
        _coinContainer = new GameObject();
        _coinContainer.name = "CoinContainer";

        comboFeedBackScript = GetComponentInChildren<ComboFeedback>();
        shotHistoricScript = GetComponentInChildren<ShotHistoric>();
        shotHistoricScript.OnHeadShotEvent.AddListener(OnHeadShot);

        _coinTargetInHudObj = new GameObject();

    }

    void Update()
    {
        // Recomputed each frame so the target follows the camera; x and y are 5% and 87% of _cam's
        // pixel size. z is the distance in front of the camera, taken as Camera.main's negated z:
        // a main camera at z = -10 gives 10, which places the target on the z = 0 plane when the
        // camera faces along +z.
        _coinTargetInHudObj.transform.position = _cam.ScreenToWorldPoint(new Vector3(0.05f * _cam.pixelWidth, 0.87f * _cam.pixelHeight, -Camera.main.transform.position.z));
    }

    // -----------------------------------  Public Interface -----------------------------------
    public void UpdateCurrentScore(ScoringModel.ScoreUpdate scoreUpdate)
    {
        UpdateCurrentTotalScore(scoreUpdate.currentTotalScore);
    }

    public void UpdateCurrentTotalScore(int newScore)
    {
        scoreText.text = CURRENT_SCORE_PREFIX_TEXT + newScore;
    }

    public void SpawnCoin(int coinValue, Vector3 pos)
    {
        // One pooled coin per unit of coinValue, so a value of 0 spawns none. Listeners are
        // cleared before adding because pooled coins are reused, which keeps each arrival counted
        // once.
        for (int i = 0; i < coinValue; i++)
        {
            GameObject newCoin = PoolManager.Instance.SpawnableElementPool.GetObjectForType(PoolableObject.Types.Coin, false);
            newCoin.transform.position = pos;
            newCoin.transform.parent = _coinContainer.transform;
            CoinItem coinItem = newCoin.GetComponent<CoinItem>();
            coinItem.hudTargetTransform = _coinTargetInHudObj.transform;
            coinItem.CoinGetToHudEvent.RemoveAllListeners();
            coinItem.CoinGetToHudEvent.AddListener(UpdateCoinInHud);
        }
    }

    public void ResetCoinInHudAnimationEvent()
    {
        OnCoinInHudResetEvent.Invoke();
    }

    private void UpdateCoinInHud()
    {
        coinAnimator.SetTrigger("Get");
        // The count rises per arriving coin, not per spawn, and is only ever incremented in this
        // class.
        _currentCoinInHud++;
        coinText.text = string.Empty +_currentCoinInHud;
    }

    public void HideAllCoin()
    {
        for(int i = 0; i< _coinContainer.transform.childCount; i++)
        {
            // Calls the arrival handler of every coin still under CoinContainer.
            _coinContainer.transform.GetChild(i).GetComponent<CoinItem>().OnArrivedOnHudAnimationEvent();
        }
    }

    public void HideAllHistory()
    {
        shotHistoricScript.RemoveAllHistoric();
    }

    public void DisplayActionFeedback(ScoringModel.ScoreUpdate scoreUpdate, Vector3 screenPosition)
    {
        int currentMultiplierValue = 0;
        // Keeps the last index whose step the action score reaches: with ascending steps [0, 100,
        // 500], a score of 250 gives level 1, and a score below every step leaves 0. The level
        // sizes the label and goes to the history.
        for (int i = 0; i < GamePlayVariables.Instance.scoringSteps.Count; i++)
        {
            if (scoreUpdate.actionScore >= GamePlayVariables.Instance.scoringSteps[i])
            {
                currentMultiplierValue = i;
            }
        }
        GameObject feedbackObj = PoolManager.Instance.ScoringFeedbackPool.GetObjectForType(PoolableObject.Types.UI_pointsFeedback, false);
        feedbackObj.GetComponent<ScoringPointFeedback>().SetScoreLabel(scoreUpdate, currentMultiplierValue, isInDarkZone);
        // worldPositionStays false keeps the pooled object's local layout; scale is then reset and
        // the position set in this canvas's anchored coordinates.
        feedbackObj.transform.SetParent(this.transform, false);
        feedbackObj.transform.localScale = Vector3.one;
        feedbackObj.GetComponent<RectTransform>().anchoredPosition = screenPosition;

        // Actions labelled exactly " Shot" get the floating label but no history row.
        if (scoreUpdate.actionLabel != " Shot")
            shotHistoricScript.UpdateHistoric(scoreUpdate.actionLabel, scoreUpdate.isHeadshot, currentMultiplierValue, isInDarkZone, false);
    }

    public void DisplayObjectiveDone(string label)
    {
        shotHistoricScript.UpdateHistoric(label,false, 0, isInDarkZone, true);
    }

    public void DisplayComboUpdateFeedback(int comboValue)
    {
        // A combo of 2 or more updates the combo display; 1 or less resets it.
        if (comboValue > 1)
        {
            comboFeedBackScript.UpdateCombo(comboValue);
        }
        else
        {
            comboFeedBackScript.ResetCombo();
        }
    }

    public void DisplayBonusPointsFeedback(string bonusLabel)
    {
        // instantiate object pool from feedback pool manager
        GameObject bonusFeedbackObject = PoolManager.Instance.ScoringFeedbackPool.GetObjectForType(PoolableObject.Types.ScoringBonusPointsFeedback, false);
        bonusFeedbackObject.transform.SetParent(this.transform, false);
        ScoringFeedbackDisplay feedbackDisplayRef = bonusFeedbackObject.GetComponent<ScoringFeedbackDisplay>();
        feedbackDisplayRef.DisplayFeedback(bonusLabel, BONUS_FEEDBACK_OUTLINE_COLOR, ScoringFeedbackDisplay.FeedbackAnimType.bonusPoints);
        // The display returns itself to the pool through PoolFeedbackObject when it finishes. The
        // listener a previous use added is removed first, so a reused object is pooled once.
        feedbackDisplayRef.FeedbackDisplayEndedEvent.RemoveListener(PoolFeedbackObject);
        feedbackDisplayRef.FeedbackDisplayEndedEvent.AddListener(PoolFeedbackObject);
        feedbackDisplayRef.transform.localScale = Vector3.one;

        // Each bonus also plays a pooled group-kill success sound.
        GameObject bonusGroupDroppedPointsSoundObject = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_groupKill_Success, false);
        bonusGroupDroppedPointsSoundObject.GetComponent<SfxLauncher>().Play();
    }

    public void DisplayGroupKill(int bonus)
    {
        // instantiate object pool from feedback pool manager
        GameObject groupKillFeedbackObject = PoolManager.Instance.ScoringFeedbackPool.GetObjectForType(PoolableObject.Types.GroupKill_Feedback, false);
        groupKillFeedbackObject.transform.SetParent(this.transform, false);
        GroupKill groupKillRef = groupKillFeedbackObject.GetComponent<GroupKill>();
        groupKillRef.SetGroupKillValue(bonus);
    }

    /// <summary>
    /// Listener for FeedbackDisplayEndedEvent that returns a finished display to the scoring
    /// feedback pool.
    /// </summary>
    private void PoolFeedbackObject(GameObject feedbackObject)
    {
        PoolManager.Instance.ScoringFeedbackPool.PoolObject(feedbackObject);
    }

    private void OnHeadShot()
    {
        OnHeadShotEvent.Invoke();
    }


}
