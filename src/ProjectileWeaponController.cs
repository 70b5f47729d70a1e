using UnityEngine;

/// <summary>
/// A projectile fired by an enemy turret; a hazard destroys it.
/// </summary>
public class ProjectileWeaponController : MonoBehaviour
{
    public void DestroyProjectile()
    {
        PoolManager.Instance.ProjectilePool.PoolObject(gameObject);
    }
}
