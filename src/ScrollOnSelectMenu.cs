using UnityEngine;

/// <summary>
/// Marks the parent of the menu buttons that ButtonScrollOnSelected looks up; holds no behaviour.
/// </summary>
public class ScrollOnSelectMenu : MonoBehaviour
{
}
