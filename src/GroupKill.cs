using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The group kill notice of a dark zone with its bonus; it goes back to its pool after a while.
/// </summary>
public class GroupKill : MonoBehaviour
{
    [SerializeField]
    private Text label;
    [SerializeField]
    private float displayDuration = 2f;

    public void SetGroupKillValue(int bonus)
    {
        label.text = ScoringModel.SCORING_GROUPKILL_SUCCESS + " +" + bonus;
        CancelInvoke("BackToPool");
        Invoke("BackToPool", displayDuration);
    }

    private void BackToPool()
    {
        PoolManager.Instance.ScoringFeedbackPool.PoolObject(gameObject);
    }
}
