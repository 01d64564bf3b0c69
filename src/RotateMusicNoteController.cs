using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotateMusicNoteController : MSingleton<RotateMusicNoteController> {

	private List<Transform> noteList = new List<Transform>();
	
	public float offset = 9;
	
	void Awake()
	{
		base.Awake();
	}
	
	// 回收所有音符
	public void DespawnAllNote()
	{
		StopAllCoroutines();
		for (int i = 0; i < noteList.Count; i++)
		{
			PoolManager.Pools["Pool_Note"].Despawn(noteList[i], true);
		}
	}
	
	/**********************私有***********************/
	IEnumerator DespawnCurrNote(Transform noteTrans)
	{
		yield return new WaitForSeconds(15);
		PoolManager.Pools["Pool_Note"].Despawn(noteTrans, true);
	}
}
