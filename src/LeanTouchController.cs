/*
 * Turns Lean touch finger events into TouchSpecifics gestures sent through OnGesture, and lives on
 * as a single instance that persists across scenes. The screen is split at 60% of its width:
 * presses and releases past that pixel column are marked right-aligned. Only one drag that started
 * on the left is tracked at a time, recorded by DragBufferOccupied and DragBufferIndex. While it
 * lasts, Update follows that finger every frame. It stores the rotated position in DraggedPos and
 * a smoothed copy in LerpDraggedPos, with damping driven by how far the finger moved.
 */
using UnityEngine;
using Lean;
using UnityEngine.Events;
using System;

public class LeanTouchController : MonoBehaviour {

	[Header("Generate input data printings")]
	public bool DebugPrintings = false;

	public Vector3 LastStartPos;

	public TouchSendUnityEvent OnGesture = new TouchSendUnityEvent();
	[HideInInspector]
	public Vector3 DragPosition;
	public Vector3 DraggedPos;
	public Vector3 LerpDraggedPos;

	public static LeanTouchController Instance;
	bool SentTransform = false;

	int MiddleScreenPixelValue;

	// Use this for initialization
	private void Awake()
	{
		// The first instance survives scene loads, and any later duplicate destroys its own
		// GameObject.
		if (Instance == null)
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
		else if (Instance != this)
		{
			Destroy(gameObject);
		}
    }

    private void OnEnable()
	{
		// Recomputed on enable so the split follows the current screen width. A width of 1920
		// gives 1152 after integer division.
		MiddleScreenPixelValue = Screen.width * 6 / 10;
		LeanTouch.OnFingerDown += PressedHandler;
		LeanTouch.OnFingerDrag += DragHandler;
		LeanTouch.OnFingerUp += ReleasedHandler;
	}

	private void OnDisable()
	{
		MiddleScreenPixelValue = Screen.width * 6 / 10;
		LeanTouch.OnFingerDown -= PressedHandler;
		LeanTouch.OnFingerDrag -= DragHandler;
		LeanTouch.OnFingerUp -= ReleasedHandler;
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Pressing Space sends a right-aligned press at the origin, so the keyboard goes
            // through the same handling as a right-side touch.
            TouchSpecifics MyGesture = new TouchSpecifics();
            MyGesture.AlignmentRight = true;
            MyGesture.TouchType = TouchTypes.Pressed;
            MyGesture.StartPosition = Vector3.zero;

            OnGesture.Invoke(MyGesture);
        }

		if (DragBufferOccupied && lastFingerDragging != null)
        {
            //Calculate finger move amount since last frame
            float positionGap = Vector3.Distance(GlobalTools.Rotate(lastFingerDragging.ScreenPosition), DraggedPos);
            
            //Set damping related to finger move amount
            float newDamping = GamePlayVariables.Instance.LerpDampValueFromTouchSpeedCurve.Evaluate(positionGap);
            // Damping moves 20% of the way toward the curve value each frame, so a sudden change
            // in finger speed is eased in over several frames.
            GamePlayVariables.Instance.touchLerpDamping = Mathf.Lerp(GamePlayVariables.Instance.touchLerpDamping, newDamping, 0.2f);
            
            //update dragged pos
            LerpDraggedPos = Vector3.Lerp(LerpDraggedPos,
                GlobalTools.Rotate(lastFingerDragging.ScreenPosition),
                GamePlayVariables.Instance.touchLerpDamping);
            // DraggedPos is updated only after the gap is measured, so the next frame's gap covers
            // one frame of movement.
            DraggedPos = GlobalTools.Rotate(lastFingerDragging.ScreenPosition);
        }
	}

	private void PressedHandler(LeanFinger finger)
	{
		TouchSpecifics MyGesture = new TouchSpecifics();
		// The side test uses the raw screen x, before GlobalTools.Rotate, against the pixel split.
		MyGesture.AlignmentRight = finger.ScreenPosition.x > MiddleScreenPixelValue;
		MyGesture.TouchType = TouchTypes.Pressed;
		MyGesture.StartPosition = GlobalTools.Rotate(finger.ScreenPosition);

		if (!MyGesture.AlignmentRight)
		{
			// LastStartPos records left-side presses only.
			LastStartPos = GlobalTools.Rotate(finger.ScreenPosition);
		}

        OnGesture.Invoke(MyGesture);
    }
    
    private void DragHandler(LeanFinger finger)
    {
		bool fingerHasRightStartPos = finger.StartScreenPosition.x > MiddleScreenPixelValue;

		//Catch a drag with no start position on the right
		if (!DragBufferOccupied && !fingerHasRightStartPos)
		{
			// The first drag event from a finger that started on the left claims the buffer for
			// that finger.
			DragBufferOccupied = true;
			DragBufferIndex = finger.Index;
		}
		else if(finger.Index != DragBufferIndex || DragBufferOccupied)
		{
			// Once the buffer is claimed, every later drag event returns here, including those
			// from the owning finger. The block below therefore runs only on the claiming event,
			// and Update follows the finger from then on. A drag that started on the right never
			// passes this point with any effect.
			return;
		}

        if (!SentTransform && !fingerHasRightStartPos)
        {
            // SentTransform allows one TransformStarted per drag, and the release clears it again.
            SentTransform = true;

            TouchSpecifics MyGesture = new TouchSpecifics();
            MyGesture.TouchType = TouchTypes.TransformStarted;
            MyGesture.AlignmentRight = false;

            DraggedPos = GlobalTools.Rotate(finger.ScreenPosition);
            LerpDraggedPos = GlobalTools.Rotate(finger.ScreenPosition);

            // Update follows this reference every frame until the release sets it back to null.
            lastFingerDragging = finger;
            
            OnGesture.Invoke(MyGesture);

        }
	}

	private void ReleasedHandler(LeanFinger finger)
	{
		TouchSpecifics MyGesture = new TouchSpecifics();
		MyGesture.AlignmentRight = finger.ScreenPosition.x > MiddleScreenPixelValue;

        // Releasing the buffered finger ends the drag with TransformEnded and frees the buffer.
        // Any other release, including a right-side finger, becomes a plain Released.
        if (DragBufferOccupied && DragBufferIndex == finger.Index)
		{
            lastFingerDragging = null;
            //Make reference to last finger release
            MyGesture.TouchType = TouchTypes.TransformEnded;
			MyGesture.EndPosition = GlobalTools.Rotate(finger.ScreenPosition);

			SentTransform = false;
			DragBufferOccupied = false;
			//Send last finger release
            OnGesture.Invoke(MyGesture);
			return;
		}

		MyGesture.TouchType = TouchTypes.Released;
		MyGesture.EndPosition = GlobalTools.Rotate(finger.ScreenPosition);
		
		OnGesture.Invoke(MyGesture);
	}

	[Header("Currently dragging finger")]
	public bool DragBufferOccupied;
	/// <summary>
	/// DragBufferIndex keeps its last value after release. Only DragBufferOccupied says whether it
	/// is live.
	/// </summary>
	public int DragBufferIndex;

	Lean.LeanFinger lastFingerDragging;
}
