/// <summary>
/// Uses its own container object named "AudioPool".
/// </summary>
[System.Serializable]
public class AudioPool : AbstractObjectPool
{
    protected override string GetPoolContainerObjectName()
    {
        return "AudioPool";
    }
}
