/*
 * Fetches the ScrollOnSelectMenu on its parent at Start and implements ISelectHandler so the event
 * system reports when it is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonScrollOnSelected : MonoBehaviour, ISelectHandler
{
    ScrollOnSelectMenu menu;
    [HideInInspector]
    public int index;

    void Start()
    {
        menu = transform.parent.GetComponent<ScrollOnSelectMenu>();
    }

    public void OnSelect(BaseEventData eventData)
    {}
}
