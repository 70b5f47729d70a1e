using UnityEngine;

/// <summary>
/// Moves an arrow by its speed under gravity, slowed by bullet time.
/// </summary>
public class ArcherArrowCustomPhysic : MonoBehaviour
{
    [HideInInspector]
    public float AppliedHorizontalSpeed;
    [HideInInspector]
    public float AppliedVerticalForce;
    [HideInInspector]
    public float GravityMultiplier = 1f;

    public const float GRAVITY = 9.81f;

    void Update()
    {
        float deltaTime = Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
        AppliedVerticalForce -= GRAVITY * GravityMultiplier * deltaTime;
        transform.Translate(new Vector3(AppliedHorizontalSpeed, AppliedVerticalForce, 0f) * deltaTime);
    }
}
