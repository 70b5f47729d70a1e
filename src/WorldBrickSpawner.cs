using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays bricks of the world one after the other ahead of the player, moves them with the world and gives them back
/// to their pool once passed. The world spawner cycles through its brick types, the harder ones coming in as the phase
/// (the performance level) rises, and ends its sequence with the level-end brick once every type has come.
/// </summary>
public class WorldBrickSpawner : MonoBehaviour
{
    [HideInInspector]
    public GameObjectUnityEvent OnNewBrickSpawnedEvent = new GameObjectUnityEvent();

    [SerializeField]
    protected List<PoolableObject.Types> brickTypes = new List<PoolableObject.Types>();
    [SerializeField]
    protected int brickTypesAvailableAtStart = 3;
    [SerializeField]
    protected PoolableObject.Types startBrickType = PoolableObject.Types.Brick_Empty;
    [SerializeField]
    protected int startBrickCount = 2;
    [SerializeField]
    protected PoolableObject.Types levelEndBrickType = PoolableObject.Types.Brick_LevelEnd;
    [SerializeField]
    protected int bricksBeforeLevelEnd = 12;
    [SerializeField]
    protected float brickWidth = 20f;
    [SerializeField]
    protected float firstBrickPosX = 0f;
    [SerializeField]
    protected float brickPosY = -1f;
    [SerializeField]
    protected float spawnUntilPosX = 40f;
    [SerializeField]
    protected float despawnPosX = -30f;

    protected BrickFactory brickFactory = new BrickFactory();
    protected List<PoolableObject.Types> SpawnedBricks = new List<PoolableObject.Types>();

    private List<GameObject> _activeBricks = new List<GameObject>();
    private GameObject _lastBrick;
    private bool _started;
    private int _phase;
    private int _spawnCount;

    public List<GameObject> ActiveBricks
    {
        get { return _activeBricks; }
    }

    /// <summary>
    /// True once started while the last brick has moved far enough for the next one to fit.
    /// </summary>
    protected bool CanSpawn
    {
        get { return _started && (_lastBrick == null || _lastBrick.transform.position.x + brickWidth < spawnUntilPosX); }
    }

    public void StartSpawning()
    {
        _started = true;
    }

    public void StopSpawning()
    {
        _started = false;
    }

    public virtual void SetPhase(int phase)
    {
        _phase = phase;
    }

    public virtual void SelectAndSpawnBrick()
    {
        if (!CanSpawn || SpawnedBricks.Contains(levelEndBrickType))
            return;

        PoolableObject.Types type;
        if (_spawnCount < startBrickCount)
            type = startBrickType;
        // The level end waits until every brick type has come at least once.
        else if (_spawnCount < startBrickCount + bricksBeforeLevelEnd || !brickTypes.TrueForAll(SpawnedBricks.Contains))
            type = brickTypes[(_spawnCount - startBrickCount) % Mathf.Min(brickTypes.Count, brickTypesAvailableAtStart + _phase)];
        else
            type = levelEndBrickType;
        _spawnCount++;

        GameObject brick = PoolManager.Instance.BrickPool.GetObjectForType(type, false);
        PlaceBrickInWorld(brick);
        brickFactory.InitBrickContent(brick);
        if (!SpawnedBricks.Contains(type))
            SpawnedBricks.Add(type);
        OnNewBrickSpawnedEvent.Invoke(brick);
    }

    protected void PlaceBrickInWorld(GameObject brick)
    {
        float posX = _lastBrick != null ? _lastBrick.transform.position.x + brickWidth : firstBrickPosX;
        brick.transform.position = new Vector3(posX, brickPosY, 0f);
        _lastBrick = brick;
        _activeBricks.Add(brick);
    }

    void Update()
    {
        if (GamePlayVariables.Instance.WorldIsMoving)
        {
            Vector3 move = GamePlayVariables.Instance.WorldMoveDirection * GamePlayVariables.Instance.WorldSpeed * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
            foreach (GameObject brick in _activeBricks)
                brick.transform.Translate(move);
        }

        for (int i = _activeBricks.Count - 1; i >= 0; i--)
        {
            GameObject brick = _activeBricks[i];
            if (brick.transform.position.x + brickWidth < despawnPosX)
            {
                _activeBricks.RemoveAt(i);
                if (brick.GetComponent<PoolableObject>().PrefabType == PoolableObject.Types.Brick_Tutorial_00)
                    PoolManager.Instance.BrickTutorialPool.PoolObject(brick);
                else
                    PoolManager.Instance.BrickPool.PoolObject(brick);
            }
        }

        SelectAndSpawnBrick();
    }
}
