/// <summary>
/// Uses its own container object named "SpawnableElementPool".
/// </summary>
[System.Serializable]
public class SpawnableElementPool : AbstractObjectPool
{
    protected override string GetPoolContainerObjectName()
    {
        return "SpawnableElementPool";
    }
}
