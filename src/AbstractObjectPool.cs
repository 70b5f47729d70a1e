using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out objects by type: a free pooled one, or a new copy of the prefab of that type. Returned objects wait
/// inactive under a container object named by the subclass.
/// </summary>
[System.Serializable]
public abstract class AbstractObjectPool
{
    public List<GameObject> prefabs = new List<GameObject>();

    private Dictionary<PoolableObject.Types, List<GameObject>> _pooledObjects = new Dictionary<PoolableObject.Types, List<GameObject>>();
    private GameObject _container;

    protected abstract string GetPoolContainerObjectName();

    public GameObject GetObjectForType(PoolableObject.Types type, bool onlyPooled)
    {
        List<GameObject> pooled;
        if (_pooledObjects.TryGetValue(type, out pooled))
        {
            while (pooled.Count > 0)
            {
                GameObject pooledObject = pooled[pooled.Count - 1];
                pooled.RemoveAt(pooled.Count - 1);
                // Objects destroyed while waiting in the pool are skipped.
                if (pooledObject != null)
                {
                    pooledObject.transform.SetParent(null);
                    pooledObject.SetActive(true);
                    return pooledObject;
                }
            }
        }

        if (onlyPooled)
            return null;

        GameObject prefab = prefabs.Find(p => p.GetComponent<PoolableObject>().PrefabType == type);
        GameObject newObject = Object.Instantiate(prefab);
        newObject.name = prefab.name;
        newObject.SetActive(true);
        return newObject;
    }

    public void PoolObject(GameObject obj)
    {
        if (_container == null)
            _container = new GameObject(GetPoolContainerObjectName());

        obj.SetActive(false);
        obj.transform.SetParent(_container.transform, false);

        PoolableObject.Types type = obj.GetComponent<PoolableObject>().PrefabType;
        if (!_pooledObjects.ContainsKey(type))
            _pooledObjects[type] = new List<GameObject>();
        if (!_pooledObjects[type].Contains(obj))
            _pooledObjects[type].Add(obj);
    }
}
