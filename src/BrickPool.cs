/// <summary>
/// Uses its own container object named "BrickPool".
/// </summary>
[System.Serializable]
public class BrickPool : AbstractObjectPool
{
    protected override string GetPoolContainerObjectName()
    {
        return "BrickPool";
    }
}
