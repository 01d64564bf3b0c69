using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool named after its object, registered in PoolManager.Pools. Spawn hands out a waiting instance
/// of the prefab or makes a new one; Despawn takes an instance back once and hides it.
/// </summary>
public class SpawnPool : MonoBehaviour
{
    public string poolName;

    private Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

    void Awake()
    {
        InitAwake();
    }

    public void InitAwake()
    {
        poolName = gameObject.name;
        PoolManager.Pools[poolName] = this;
    }

    public void CreatePrefabPool(PrefabPool prefabPool)
    {
        prefabPools[prefabPool.prefab.name] = prefabPool;
        for (int i = 0; i < prefabPool.preloadAmount; i++)
        {
            Transform instance = NewInstance(prefabPool);
            instance.gameObject.SetActive(false);
            prefabPool.despawned.Add(instance);
        }
    }

    public Transform Spawn(string prefabName)
    {
        PrefabPool prefabPool = prefabPools[prefabName];
        Transform instance;
        if (prefabPool.despawned.Count > 0)
        {
            instance = prefabPool.despawned[0];
            prefabPool.despawned.RemoveAt(0);
        }
        else
        {
            instance = NewInstance(prefabPool);
        }
        prefabPool.spawned.Add(instance);
        instance.gameObject.SetActive(true);
        return instance;
    }

    public void Despawn(Transform instance)
    {
        Despawn(instance, false);
    }

    /// <summary>
    /// With isBackToPool the instance also goes back under the pool's object.
    /// </summary>
    public void Despawn(Transform instance, bool isBackToPool)
    {
        foreach (PrefabPool prefabPool in prefabPools.Values)
        {
            if (prefabPool.spawned.Remove(instance))
            {
                prefabPool.despawned.Add(instance);
                if (isBackToPool)
                {
                    instance.SetParent(transform, false);
                }
                instance.gameObject.SetActive(false);
                return;
            }
        }
    }

    private Transform NewInstance(PrefabPool prefabPool)
    {
        Transform instance = Instantiate(prefabPool.prefab) as Transform;
        instance.SetParent(transform, false);
        return instance;
    }
}
