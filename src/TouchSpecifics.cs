using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One gesture sent by LeanTouchController: its kind, its side of the screen and its positions in screen pixels.
/// </summary>
public class TouchSpecifics
{
    public TouchTypes TouchType;
    public bool AlignmentRight;
    public Vector3 StartPosition;
    public Vector3 EndPosition;
}

public enum TouchTypes
{
    Pressed,
    Tapped,
    Released,
    TransformStarted,
    TransformEnded
}

[System.Serializable]
public class TouchSendUnityEvent : UnityEvent<TouchSpecifics> { }

namespace LeanTouchActionNameSpace { }
