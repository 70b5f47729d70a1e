using UnityEngine;

/// <summary>
/// The hit box of a character, on the "CharacterBodyForDamage" layer: hazards and enemies that touch it hurt the
/// character.
/// </summary>
public class CharacterTakeDamage : MonoBehaviour
{
    public void OnEnemyDamageCharacter(GameObject damageSource)
    {
        GetComponentInParent<GenericCharacterStateController>().TakeDamage(damageSource);
    }
}
