/*
 * Keeps a fixed set of historicLength ShotDetail rows built at Start and reuses them as a
 * scrolling history. Each UpdateHistoric moves the bottom row to the top, fills it and pushes the
 * container up by one row's spacing. Update then eases the container back to zero, which gives a
 * slide. Every update restarts the timers of all rows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShotHistoric : MonoBehaviour
{

    public GameObject shotDetailPrefab;
    public Transform containerTransform;
    private RectTransform containerRect;
    private float spacing;

    public int historicLength = 4;
    public float damp = 5f;

    public UnityEvent OnHeadShotEvent = new UnityEvent();

    void Start()
    {
        containerRect = containerTransform.GetComponent<RectTransform>();
        spacing = containerTransform.GetComponent<VerticalLayoutGroup>().spacing;
        for (int i = 0; i < historicLength; i++)
        {
            GameObject detail = GameObject.Instantiate(shotDetailPrefab);
            detail.transform.SetParent(containerTransform);
            detail.transform.localScale = Vector3.one;
        }
    }

    public void UpdateHistoric(string label, bool isHeadshot, int feedbackLevel, bool darkZone, bool objectiveDone)
    {
        containerRect.anchoredPosition += new Vector2(0, spacing);
        // The last child is the oldest entry; moving it to first reuses it as the newest, so the
        // row count stays at historicLength.
        containerTransform.GetChild(containerTransform.childCount - 1).SetAsFirstSibling();
        containerTransform.GetChild(0).GetComponent<ShotDetail>().UpdateDetail(label, isHeadshot, feedbackLevel, darkZone, objectiveDone);
        if (isHeadshot)
        {
            OnHeadShotEvent.Invoke();
        }

        for (int i = 0; i < containerTransform.childCount; i++)
        {
            containerTransform.GetChild(i).GetComponent<ShotDetail>().UpdateTimer();
        }
    }

    public void RemoveAllHistoric()
    {
        for (int i = 0; i < containerTransform.childCount; i++)
        {
            containerTransform.GetChild(i).GetComponent<ShotDetail>().HideDetail();
        }
    }

    void Update()
    {
        // Lerp factor deltaTime*damp: with damp 5 at 60 fps, each frame closes about 8% of the
        // remaining offset.
        containerRect.anchoredPosition = Vector2.Lerp(containerRect.anchoredPosition, Vector2.zero, Time.deltaTime * damp);
    }
}
