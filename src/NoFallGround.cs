using UnityEngine;

/// <summary>
/// The ground kept under the leader during a run; taken away, it lets the dead character fall.
/// </summary>
public class NoFallGround : MonoBehaviour
{
    private GenericCharacterStateController _character;

    public void SetPosAndGroundChecker(GenericCharacterStateController character)
    {
        _character = character;
        transform.position = new Vector3(character.transform.position.x, character.lastLandedPosY, transform.position.z);
        StartGroundActive();
    }

    public void RemoveGroundActive()
    {
        _character.HasGround = false;
    }

    public void StartGroundActive()
    {
        _character.HasGround = true;
    }
}
