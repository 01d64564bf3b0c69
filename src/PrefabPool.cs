using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The instances of one prefab in a SpawnPool: those handed out and those waiting.
/// </summary>
public class PrefabPool
{
    public Transform prefab;
    public int preloadAmount = 1;

    public List<Transform> spawned = new List<Transform>();
    public List<Transform> despawned = new List<Transform>();

    public PrefabPool(Transform prefab)
    {
        this.prefab = prefab;
    }
}
