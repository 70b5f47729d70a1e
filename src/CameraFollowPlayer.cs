using UnityEngine;

/// <summary>
/// Keeps the game camera on its target: x follows it, the height eases towards the last landing height and rises a
/// little with a jump. At the end of a run the camera can move up to the sky.
/// </summary>
public class CameraFollowPlayer : MonoBehaviour
{
    [HideInInspector]
    public GameObject CameraTargetToFollow;
    [HideInInspector]
    public bool CameraFollowingActive;
    [HideInInspector]
    public float CurrentVerticalForce;
    [HideInInspector]
    public float lastLandedPos;

    [SerializeField]
    private Vector3 offset = new Vector3(5f, 3.5f, -10f);
    [SerializeField]
    private float smooth = 5f;
    [SerializeField]
    private float jumpFollowFactor = 0.1f;
    [SerializeField]
    private float skyHeight = 20f;

    private float _startLandedPos;
    private bool _movingToSky;
    private float _skyPosY;

    void Awake()
    {
        _startLandedPos = lastLandedPos = transform.position.y - offset.y;
    }

    void Update()
    {
        Vector3 position = transform.position;
        if (_movingToSky)
        {
            position.y = Mathf.Lerp(position.y, _skyPosY, smooth * Time.deltaTime);
        }
        else if (CameraFollowingActive && CameraTargetToFollow != null)
        {
            position.x = CameraTargetToFollow.transform.position.x + offset.x;
            float targetPosY = lastLandedPos + offset.y + Mathf.Max(0f, CurrentVerticalForce) * jumpFollowFactor;
            position.y = Mathf.Lerp(position.y, targetPosY, smooth * Time.deltaTime);
        }
        transform.position = position;
    }

    public void MoveToTheSky()
    {
        _movingToSky = true;
        _skyPosY = transform.position.y + skyHeight;
    }

    public void ResetTargetLandedPosition()
    {
        lastLandedPos = _startLandedPos;
    }

    public void SetSmoothValue(float smoothValue)
    {
        smooth = smoothValue;
    }
}
