/*
 * Creates named spawn pools on demand, registers a prefab pool for each prefab name the first time
 * it is requested, and spawns instances by that name. poolPrefabDic records the names already
 * registered in each pool, so repeated preload or spawn calls do not register the same prefab
 * twice. Start preloads a fixed set of particle and note prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolController : MSingleton<PoolController>
{

    /// <summary>
    /// Maps each pool name to the prefab names already registered in that pool.
    /// </summary>
    private Dictionary<string, List<string>> poolPrefabDic = new Dictionary<string, List<string>>();

    void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        PreLoad(ConstantVar.ResourcePath_Particle_ShockEffect, "Pool_Particle");
        PreLoad(ConstantVar.ResourcePath_Particle_DropEffect, "Pool_Particle");
        PreLoad("PoolManager/Note/cylinder_stave", "Pool_Note");
        PreLoad("PoolManager/Note/cylinder_stave1", "Pool_Note");
        PreLoad("PoolManager/Note/cylinder_stave2", "Pool_Note");
        PreLoad("PoolManager/Note/cylinder_stave3", "Pool_Note");
    }


    public void PreLoad(string path, string poolName)
    {
        // The prefab name is the last path segment: "PoolManager/Note/cylinder_stave1" gives
        // "cylinder_stave1". Two paths ending in the same name therefore count as one prefab.
        string[] parts = path.Split('/');
        string prefabName = parts[parts.Length - 1];

        // An unseen pool name first creates the pool through PoolManager, then registers this
        // prefab with one preloaded instance.
        if (!poolPrefabDic.ContainsKey(poolName))
        {
            MSingleton<PoolManager>.Instance.Create(poolName);
            InitialPoolHandler(poolName, path, 1);
            poolPrefabDic.Add(poolName, new List<string>());
            poolPrefabDic[poolName].Add(prefabName);
        }
        else
        {
            if (!poolPrefabDic[poolName].Contains(prefabName))
            {
                InitialPoolHandler(poolName, path, 1);
                poolPrefabDic[poolName].Add(prefabName);
            }
        }
    }


    /// <summary>
    /// Keys the prefab by obj.name, so a different object whose name is already registered spawns
    /// from the first object's prefab pool.
    /// </summary>
    public Transform SpawnItem(GameObject obj, string poolName = "Pool_Platform")
    {
        string prefabName = obj.name;

        if (!poolPrefabDic.ContainsKey(poolName))
        {
            MSingleton<PoolManager>.Instance.Create(poolName);
            InitialPoolHandler(poolName, obj, 1);
            poolPrefabDic.Add(poolName, new List<string>());
            poolPrefabDic[poolName].Add(prefabName);
        }
        else
        {
            if (!poolPrefabDic[poolName].Contains(prefabName))
            {
                InitialPoolHandler(poolName, obj, 1);
                poolPrefabDic[poolName].Add(prefabName);
            }
        }

        // Reads the pool from PoolManager.Pools by name, so the pool created above must be present
        // there under poolName.
        return PoolManager.Pools[poolName].Spawn(prefabName);

    }

    public Transform SpawnItem(string path, string poolName = "Pool_Platform")
    {
        string[] parts = path.Split('/');
        string prefabName = parts[parts.Length - 1];

        if (!poolPrefabDic.ContainsKey(poolName))
        {
            MSingleton<PoolManager>.Instance.Create(poolName);
            InitialPoolHandler(poolName, path, 1);
            poolPrefabDic.Add(poolName, new List<string>());
            poolPrefabDic[poolName].Add(prefabName);
        }
        else
        {
            if (!poolPrefabDic[poolName].Contains(prefabName))
            {
                InitialPoolHandler(poolName, path, 1);
                poolPrefabDic[poolName].Add(prefabName);
            }
        }

        return PoolManager.Pools[poolName].Spawn(prefabName);
    }

    void InitialPoolHandler(string poolName, GameObject obj, int preloadAmount)
    {
        PrefabPool pool = new PrefabPool(obj.transform);
        pool.preloadAmount = preloadAmount;
        PoolManager.Pools[poolName].CreatePrefabPool(pool);
    }

    /// <summary>
    /// Loads the prefab by Resources path as a Transform and wraps it in a prefab pool with the
    /// given preload amount.
    /// </summary>
    void InitialPoolHandler(string poolName, string path, int preloadAmount)
    {
        Transform prefab = Resources.Load(path, typeof(Transform)) as Transform;
        PrefabPool pool = new PrefabPool(prefab);
        pool.preloadAmount = preloadAmount;
        PoolManager.Pools[poolName].CreatePrefabPool(pool);
    }
}
