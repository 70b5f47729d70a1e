/// <summary>
/// Uses its own container object named "ProjectilePool".
/// </summary>
[System.Serializable]
public class ProjectilePool : AbstractObjectPool
{
    protected override string GetPoolContainerObjectName()
    {
        return "ProjectilePool";
    }
}
