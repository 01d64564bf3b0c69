/*
 * Swaps the visible ball skin whenever a skin ID is broadcast, loading each skin prefab from
 * Resources once and caching the instance by prefab name. The outgoing skin is hidden and its
 * trail handed back to it. The new skin's BallEntity is then initialised, and its first trail
 * renderer is moved under this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallSelect : MonoBehaviour
{
    private string currPrefabName;
    private Dictionary<string, Transform> namePrefabDic = new Dictionary<string, Transform>();
    private Transform trailTrans;
    public Transform ballsParent;
    private BallEntity currBallEntity;

	void Awake()
	{
        Messenger.AddListener<int>("Messenger_ChangeSelectBall", SpawnPrefab);
	}

    public void SpawnPrefab(int id)
    {
        string newPrefabName = DataManager.GetBallSkinByID(id).prefab;

        // Reselecting the current skin returns early, so a repeated broadcast does not run Init
        // again.
        if (currPrefabName == newPrefabName)
            return;

        if (currPrefabName != null)
        {
            if (trailTrans != null)
            {
                // The trail goes back to the skin it came from, so a later reselection of that
                // cached skin finds it again among its children.
                trailTrans.SetParent(namePrefabDic[currPrefabName]);
            }
            NGUITools.SetActive(namePrefabDic[currPrefabName].gameObject, false);
        }
        
        Transform instance;
        if (namePrefabDic.ContainsKey(newPrefabName))
        {
            instance = namePrefabDic[newPrefabName];
        }
        else
        {
            GameObject prefab = Resources.Load("Ball/" + newPrefabName) as GameObject;
            GameObject go = Instantiate(prefab) as GameObject;
            instance = go.transform;
            instance.SetParent(ballsParent, false);
            instance.localPosition = Vector3.zero;
            namePrefabDic.Add(newPrefabName, instance);
        }

        if (currBallEntity != null)
        {
            currBallEntity.Hide();
        }
        currBallEntity = instance.GetComponent<BallEntity>();
        currBallEntity.Init();

        // A cached skin is still hidden here, so its trail is looked for among inactive children too.
        TrailRenderer[] newTrails = instance.GetComponentsInChildren<TrailRenderer>(true);
        TrailRenderer newTrail = newTrails.Length > 0 ? newTrails[0] : null;
        if (newTrail != null)
        {
            // worldPositionStays is false, so the trail keeps its local offset under this object
            // rather than its world position.
            newTrail.transform.SetParent(transform, false);
            trailTrans = newTrail.transform;
        }

        currPrefabName = newPrefabName;
        NGUITools.SetActive(namePrefabDic[currPrefabName].gameObject, true);
    }
}
