/*
 * A pooled tip whose ResetTween restarts its scale, alpha and position tweens from the beginning.
 * PlayEnd returns it to the "Pool_UI" pool, and disabling it does the same.
 */
using UnityEngine;

public class ContinueTipLabel : MonoBehaviour{
	public TweenAlpha ta;
	public TweenPosition tp;
	public TweenScale ts;
	public string numSpriteName;

	public void ResetTween(){
		ts.enabled = true;
		ta.enabled = true;
		tp.enabled = true;

		ts.ResetToBeginning();
		ta.ResetToBeginning();
		tp.ResetToBeginning();

		ts.PlayForward();
		ta.PlayForward();
		tp.PlayForward();
	}

	public void PlayEnd(){
		// It is despawned only while the "Pool_UI" pool is registered.
		if(PoolManager.Pools.ContainsKey("Pool_UI")){
			PoolManager.Pools["Pool_UI"].Despawn(transform);
		}
	}

	void OnDisable(){
		PlayEnd();
	}

	public void Init(int showNum){
	}
}
