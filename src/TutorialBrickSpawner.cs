/*
 * A tutorial variant of WorldBrickSpawner. When CanSpawn allows, it always takes the same tutorial
 * brick type from its pool, places it, fills its content, records its prefab type and announces it
 * through OnNewBrickSpawnedEvent.
 */
using UnityEngine;

public class TutorialBrickSpawner : WorldBrickSpawner
{

    private int _currentTutorialPhase;

    public override void SetPhase(int phase)
    {
        _currentTutorialPhase = phase;
    }

    public override void SelectAndSpawnBrick()
    {
        if (CanSpawn)
        {
            GameObject go = PoolManager.Instance.BrickTutorialPool.GetObjectForType(PoolableObject.Types.Brick_Tutorial_00, false);

            PlaceBrickInWorld(go);
            brickFactory.InitBrickContent(go);

            PoolableObject po = go.GetComponent<PoolableObject>();
            // Each prefab type is listed once, so repeated tutorial bricks add a single entry.
            if (!SpawnedBricks.Contains(po.PrefabType))
            {
                SpawnedBricks.Add(po.PrefabType);
            }

            OnNewBrickSpawnedEvent.Invoke(go);
        }
    }
}
