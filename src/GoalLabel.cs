/*
 * A pooled "+score" popup. Init restarts its tweens and schedules its return to the "Pool_UI" pool
 * after 3 s, and disabling it also despawns it.
 */
using UnityEngine;

public class GoalLabel : MonoBehaviour{
	public TweenAlpha ta;
	public TweenPosition tp;
	public TweenScale ts;
	public UILabel scoreUILabel;

	public void Init(int score){
		ResetTween();
		scoreUILabel.text = "+" + score;
		// Cancelling the earlier schedule keeps a reused label from being despawned before its new
		// 3 s run ends.
		CancelInvoke("PlayEnd");
		Invoke("PlayEnd",3f);
	}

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
		if(PoolManager.Pools.ContainsKey("Pool_UI")){
			PoolManager.Pools["Pool_UI"].Despawn(transform);
		}
	}

	void OnDisable(){
		PlayEnd();
	}
}
