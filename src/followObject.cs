using UnityEngine;

/// <summary>
/// Keeps this object on another one (a sound on its arrow) while that one is in play.
/// </summary>
public class followObject : MonoBehaviour
{
    [HideInInspector]
    public GameObject objectToFollow;

    void Update()
    {
        if (objectToFollow != null && objectToFollow.activeInHierarchy)
            transform.position = objectToFollow.transform.position;
    }
}
