using UnityEngine;

/// <summary>
/// Darkens the view in dark zones with a filter sprite in front of the camera.
/// </summary>
public class CameraEffect : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer darkFilter;

    public void GotoDark()
    {
        darkFilter.enabled = true;
    }

    public void GotoIdle()
    {
        darkFilter.enabled = false;
    }
}
