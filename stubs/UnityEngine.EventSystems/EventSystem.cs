// Stand-in for UnityEngine.EventSystems (EventSystem, BaseEventData, ISelectHandler): only the selected object.
using System;

namespace UnityEngine.EventSystems;

public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
public interface ISelectHandler { void OnSelect(BaseEventData eventData); }

// A plain object, always there through EventSystem.current.
public class EventSystem
{
    static EventSystem instance;
    public static EventSystem current => instance ?? (instance = new EventSystem());
    internal GameObject selected;
    // A newly selected object gets OnSelect on its active, enabled ISelectHandler components.
    internal void SetSelectedGameObject(GameObject selected)
    {
        if (ReferenceEquals(this.selected, selected)) return;
        this.selected = selected;
        if (selected == null || !selected.activeInHierarchy) return;
        foreach (var handler in selected.GetComponents<ISelectHandler>())
        {
            if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
            try { handler.OnSelect(new BaseEventData(this)); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
