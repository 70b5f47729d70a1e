/*
 * Pins a UI text with the combo over the leader. UpdateCombo writes and shows it, ResetCombo hides
 * it, and while it shows, each Update projects the leader's position plus the offset through the
 * main camera into screen space. SetPlayerRef has to be called first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current combo ("x3") above the leader character.
/// </summary>
public class ComboFeedback : MonoBehaviour
{
    [SerializeField]
    private Text comboText;
    // World offset from the leader's position.
    [SerializeField]
    private Vector3 offsetFromPlayer = new Vector3(0f, 2f, 0f);

    private Transform player;

    public void UpdateCombo(int combo)
    {
        comboText.text = "x" + combo;
        comboText.enabled = true;
        FollowPlayer();
    }

    public void ResetCombo()
    {
        comboText.enabled = false;
    }

    public void SetPlayerRef(Transform playerTransform)
    {
        player = playerTransform;
    }

    void Update()
    {
        if (comboText.enabled)
            FollowPlayer();
    }

    private void FollowPlayer()
    {
        Camera cam = Camera.main;
        // Without a player reference or a main camera, the text stays at its last screen position.
        if (player != null && cam != null)
            comboText.transform.position = cam.WorldToScreenPoint(player.position + offsetFromPlayer);
    }
}
