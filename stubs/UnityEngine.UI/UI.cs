// Stand-in for UnityEngine.UI (Graphic, Text, Image, Selectable, Button, Navigation, Canvas, layout groups):
// plain values; Selectable.Select goes through the EventSystem stand-in.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Graphic : Behaviour
{
    Color _color = Color.white;
    public virtual Color color { get => _color; set => _color = value; }
    // (SI) the alpha CrossFadeAlpha sets (at once), kept apart from color.
    public float renderAlpha { get; private set; } = 1f;
    /// <summary>
    /// Duration and ignoreTimeScale are ignored here; Unity tweens the alpha over the duration
    /// instead.
    /// </summary>
    public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => renderAlpha = alpha;
}
public class MaskableGraphic : Graphic { }
public class Text : MaskableGraphic
{
    string _text = "";
    public virtual string text { get => _text; set => _text = value; }
}
public class Image : MaskableGraphic
{
    public Sprite sprite;
}

public struct Navigation
{
    public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
    public Mode mode;
    public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
}

public class Selectable : Behaviour
{
    public bool interactable = true;
    public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
    public virtual void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
}
public class Button : Selectable
{
    [Serializable] public class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick = new ButtonClickedEvent();
}

public class Canvas : Behaviour { public int sortingOrder; }
public abstract class LayoutGroup : Behaviour { }
public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; }
public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
