using UnityEngine;

/// <summary>
/// Holds no behaviour; Start is empty.
/// </summary>
public class CharacterGroupMove : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

}
