/*
 * Holds one instance of each pool type as a public field and exposes the component through a
 * static Instance set in Awake, so other code reaches a pool as PoolManager.Instance plus the
 * field.
 */
using UnityEngine;

/// <summary>
/// Scene singleton holding every object pool of the game.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public static PoolManager Instance;

    public AudioPool AudioPool = new AudioPool();
    public ProjectilePool ProjectilePool = new ProjectilePool();
    public SpawnableElementPool SpawnableElementPool = new SpawnableElementPool();
    public ScoringFeedbackPool ScoringFeedbackPool = new ScoringFeedbackPool();
    public BrickTutorialPool BrickTutorialPool = new BrickTutorialPool();
    public BrickPool BrickPool = new BrickPool();

    void Awake()
    {
        Instance = this;
    }
}
