/*
 * UpdatePowerUpPanel starts an on-screen countdown for a power-up. Update ticks every running
 * countdown down and hides the icon and text once it reaches zero. A type's slot in all three
 * collections is its enum value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows each running power-up's icon with the seconds it has left.
/// </summary>
public class PowerUpPanel : MonoBehaviour
{
    public enum PowerUpTypes
    {
        BulletTime,
        MultipleShot,
        Tnt,
        Guide
    }

    // One icon object and one time Text per PowerUpTypes value, in its order.
    [SerializeField]
    private List<GameObject> icons;
    [SerializeField]
    private List<Text> timeTexts;

    /// <summary>
    /// Sized for the four PowerUpTypes values; zero means the slot is idle and Update skips it.
    /// </summary>
    private float[] timeLeft = new float[4];

    public void UpdatePowerUpPanel(PowerUpTypes type, float duration)
    {
        int index = (int)type;
        timeLeft[index] = duration;
        icons[index].SetActive(true);
        timeTexts[index].enabled = true;
        // Rounded up: 2.3 seconds left shows 3, and a running slot never shows 0 because it is
        // hidden on reaching zero.
        timeTexts[index].text = string.Empty + Mathf.CeilToInt(duration);
    }

    public void HideAllPowerUp()
    {
        for (int i = 0; i < timeLeft.Length; i++)
            Hide(i);
    }

    void Update()
    {
        for (int i = 0; i < timeLeft.Length; i++)
        {
            if (timeLeft[i] <= 0f)
                continue;

            timeLeft[i] -= Time.deltaTime;
            if (timeLeft[i] <= 0f)
                Hide(i);
            else
                timeTexts[i].text = string.Empty + Mathf.CeilToInt(timeLeft[i]);
        }
    }

    private void Hide(int index)
    {
        timeLeft[index] = 0f;
        icons[index].SetActive(false);
        timeTexts[index].enabled = false;
    }
}
