/*
 * Keeps one countdown per active power-up kind in a dictionary and turns collection, refresh and
 * expiry into three events that other code acts on. AddPowerUp raises the activation event only
 * for a kind not already running, and the update event otherwise. Update and ResetAll both end
 * timers through Terminate, so the terminated event fires once for each timer that ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Times the collected power-ups: each runs for its duration, longer with the bought shop level of its kind; one
/// collected again while running starts its time over.
/// </summary>
public class PowerUpsModel : MonoBehaviour
{
    [HideInInspector]
    public PowerUpTypeUnityEvent ActivatePowerUpEffectRequestedEvent = new PowerUpTypeUnityEvent();
    [HideInInspector]
    public PowerUpTypeUnityEvent OnPowerUpEffectUpdatedEvent = new PowerUpTypeUnityEvent();
    [HideInInspector]
    public PowerUpTypeUnityEvent OnPowerUpEffectTerminatedEvent = new PowerUpTypeUnityEvent();

    [SerializeField]
    private float bulletTimeDuration = 5f;
    [SerializeField]
    private float multipleShotDuration = 8f;
    [SerializeField]
    private float tntDuration = 8f;
    [SerializeField]
    private float guideDuration = 8f;
    // Added per level bought in the shop (bullet time has no shop level).
    [SerializeField]
    private float bonusDurationPerShopLevel = 2f;

    /// <summary>
    /// A key is present only while its power-up runs; its value is the seconds left.
    /// </summary>
    private Dictionary<PoolableObject.Types, float> timeLeft = new Dictionary<PoolableObject.Types, float>();

    public void AddPowerUp(PoolableObject.Types type)
    {
        bool running = timeLeft.ContainsKey(type);
        timeLeft[type] = GetFullDuration(type);
        if (running)
            OnPowerUpEffectUpdatedEvent.Invoke(type);
        else
            ActivatePowerUpEffectRequestedEvent.Invoke(type);
    }

    public float GetPowerUpDurationByType(PoolableObject.Types type)
    {
        float time;
        // Zero means the power-up is not running.
        return timeLeft.TryGetValue(type, out time) ? time : 0f;
    }

    public void ResetAll()
    {
        // The keys are copied first because Terminate removes entries, and removing from a
        // dictionary while enumerating it throws.
        foreach (PoolableObject.Types type in new List<PoolableObject.Types>(timeLeft.Keys))
            Terminate(type);
    }

    void Update()
    {
        foreach (PoolableObject.Types type in new List<PoolableObject.Types>(timeLeft.Keys))
        {
            // Time.deltaTime is scaled, so the timers follow Time.timeScale.
            timeLeft[type] -= Time.deltaTime;
            if (timeLeft[type] <= 0f)
                Terminate(type);
        }
    }

    private void Terminate(PoolableObject.Types type)
    {
        timeLeft.Remove(type);
        OnPowerUpEffectTerminatedEvent.Invoke(type);
    }

    private float GetFullDuration(PoolableObject.Types type)
    {
        GamePlayVariables variables = GamePlayVariables.Instance;
        switch (type)
        {
            case PoolableObject.Types.PowerUp_MultipleShot:
                // Example: MultipleLvl 2 with the default values gives 8 + 2 * 2 = 12 seconds.
                return multipleShotDuration + bonusDurationPerShopLevel * variables.MultipleLvl;
            case PoolableObject.Types.PowerUp_TNT:
                return tntDuration + bonusDurationPerShopLevel * variables.TntLvl;
            case PoolableObject.Types.PowerUp_Guide:
                return guideDuration + bonusDurationPerShopLevel * variables.GuideLvl;
            // Any other kind, bullet time included, gets the fixed bullet-time duration.
            default:
                return bulletTimeDuration;
        }
    }
}

[System.Serializable]
public class PowerUpTypeUnityEvent : UnityEvent<PoolableObject.Types> { }
