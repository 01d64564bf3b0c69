/*
 * Drives the net's Animation component. Awake puts the pass clip on layer 10, and the RotateCW and
 * RotateCCW messages cross-fade to the matching rotate clip. isInit pairs listener registration in
 * OnEnable with removal in OnDisable, so repeated enables never add a listener twice.
 */
using UnityEngine;

public class BacketBallNet : MonoBehaviour {
	private Animation anima;
	private string passClipName = "xiaQiu";
	private string cwClipName = "shunShiZhen";
	private string ccwClipName = "niShiZhen";
	private string idleClipName = "Take 001";
	
	private bool isInit;
	
	void Awake()
	{
		anima = animation;
		// Putting the pass clip on layer 10 gives it priority over clips on lower layers when they
		// play at the same time.
		anima[passClipName].layer = 10;
	}

	void OnEnable()
	{
		if (isInit)
		{
			return;
		}
		isInit = true;
		Messenger.AddListener("Messenger_RotateCW", PlayCWClipName);
		Messenger.AddListener("Messenger_RotateCCW", PlayCCWClipName);
		Messenger.AddListener("Messenger_GetButtonUp", GetButtonUp);
	}
	
	void OnDisable()
	{
		if (!isInit)
		{
			return;
		}
		isInit = false;
		Messenger.RemoveListener("Messenger_RotateCW", PlayCWClipName);
		Messenger.RemoveListener("Messenger_RotateCCW", PlayCCWClipName);
		Messenger.RemoveListener("Messenger_GetButtonUp", GetButtonUp);
	}
	
	/** 玩家放开按钮 */
	public void GetButtonUp()
	{
	}
	
	/** 播放下球 */
	public void PlayPassAnim()
	{
		anima.CrossFade(passClipName, 0.1f);
		
		MSingleton<ParticleSystemController>.Instance.ShowGoalEffect(
			transform.FindChild("wang_01______________").FindChild("PivotPos"));
	}
	
	// 重新把球投回来的时候 net需要反转
	private void PlayCWClipName()
	{
		anima.CrossFade(cwClipName, 0.1f);
	}
	
	private void PlayCCWClipName()
	{
		anima.CrossFade(ccwClipName, 0.1f);
	}
}
