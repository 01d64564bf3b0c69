/*
 * Spawns pooled note objects at the ball's height on the cylinder returned by PlatformManager. A
 * coroutine despawns each note after 15 seconds. DespawnAllNote removes all tracked notes at once
 * and stops the pending coroutines.
 */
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
	
	// 在小球身后的圆柱上显示一个音符，15秒后回收
	public void ShowNote()
	{
		Transform cylinder = MSingleton<PlatformManager>.Instance.GetNoteParentCylinder();
		if (cylinder == null)
		{
			return;
		}
		Transform note = MSingleton<PoolController>.Instance.SpawnItem("PoolManager/Note/note", "Pool_Note");
		note.SetParent(cylinder, true);
		// The note is placed in world space at x 0, the ball's y, and z equal to minus offset,
		// which is 9 units by default.
		note.position = new Vector3(0f, Ball.Instance.transform.position.y, -offset);
		noteList.Add(note);
		StartCoroutine("DespawnCurrNote", note);
	}
	
	/**********************私有***********************/
	IEnumerator DespawnCurrNote(Transform noteTrans)
	{
		yield return new WaitForSeconds(15);
		PoolManager.Pools["Pool_Note"].Despawn(noteTrans, true);
	}
}
