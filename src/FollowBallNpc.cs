/*
 * Slides this singleton object between two fixed local positions, an original one and a raised one
 * further back. MoveToTop and MoveToOriginal each stop whatever move is running and start a
 * coroutine. That coroutine steps toward its target for about 0.8 seconds and then snaps onto it.
 * The two flags only block a repeated call for the move already in progress.
 */
using UnityEngine;
using System.Collections;

public class FollowBallNpc : MSingleton<FollowBallNpc> {
	Vector3 oriLocalPos=new Vector3(0,14.27f,45.88f);
	Vector3 awayLocalPos=new Vector3(0,21.92f,41.65f);

	bool isMoveToTop;
	bool isMoveToOri;
	// Use this for initialization
	void Awake () {
		base.Awake();


	}

	public void MoveToTop()
	{
		// While a move to the top is running, a second request is ignored. A request for the
		// original position still interrupts it.
		if(isMoveToTop)
			return;
		// Both flags are cleared here because StopAllCoroutines can cut a move short before it
		// clears its own flag. The new coroutine sets its flag again.
		isMoveToTop=false;
		isMoveToOri=false;
		StopAllCoroutines();
		StartCoroutine("MoveToTopCor");
	}

	public void MoveToOriginal()
	{
		if(isMoveToOri)
			return;
		isMoveToTop=false;
		isMoveToOri=false;
		StopAllCoroutines();
		StartCoroutine("MoveToOriCor");
	}

	IEnumerator MoveToTopCor()
	{
		isMoveToTop=true;
		float timer=0;
		while(timer<=0.8f)
		{
			timer+=Time.deltaTime;
			// Moves at 30 units per second. The two positions are about 8.7 units apart, so the
			// target is reached after about 0.29 s, well inside the 0.8 s loop.
			transform.localPosition=Vector3.MoveTowards(transform.localPosition,awayLocalPos,Time.deltaTime*30);
			yield return null;
		}
		// Snaps exactly onto the target in case the loop ended before reaching it, for example
		// after a long frame.
		transform.localPosition=awayLocalPos;
		isMoveToTop=false;
	}

	IEnumerator MoveToOriCor()
	{
		isMoveToOri=true;
		float timer=0;
		while(timer<=0.8f)
		{
			timer+=Time.deltaTime;
			transform.localPosition=Vector3.MoveTowards(transform.localPosition,oriLocalPos,Time.deltaTime*30);
			yield return null;
		}
		transform.localPosition=oriLocalPos;
		isMoveToOri=false;
	}
}
