/// <summary>
/// Uses its own container object named "BrickTutorialPool".
/// </summary>
[System.Serializable]
public class BrickTutorialPool : AbstractObjectPool
{
    protected override string GetPoolContainerObjectName()
    {
        return "BrickTutorialPool";
    }
}
