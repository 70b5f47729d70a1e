using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A coin won on a hit: it flies from where it was spawned to the HUD coin counter, then goes back to its pool.
/// </summary>
public class CoinItem : MonoBehaviour
{
    [HideInInspector]
    public Transform hudTargetTransform;
    [HideInInspector]
    public UnityEvent CoinGetToHudEvent = new UnityEvent();

    [SerializeField]
    private float flightDuration = 0.6f;

    private Vector3 startPosition;
    // Below 0 until the first Update: the spawner places the coin after enabling it.
    private float elapsed = -1f;

    void OnEnable()
    {
        elapsed = -1f;
    }

    void Update()
    {
        if (hudTargetTransform == null)
            return;

        if (elapsed < 0f)
        {
            startPosition = transform.position;
            elapsed = 0f;
        }

        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / flightDuration);
        transform.position = Vector3.Lerp(startPosition, hudTargetTransform.position, t);
        if (t >= 1f)
            OnArrivedOnHudAnimationEvent();
    }

    public void OnArrivedOnHudAnimationEvent()
    {
        CoinGetToHudEvent.Invoke();
        PoolManager.Instance.SpawnableElementPool.PoolObject(gameObject);
    }
}
