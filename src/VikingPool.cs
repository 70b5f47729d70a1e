/// <summary>
/// Object pool that reports "VikingPool" as its container name.
/// </summary>
public class VikingPool : AbstractObjectPool
{
    protected override string GetPoolContainerObjectName()
    {
        return "VikingPool";
    }
}
