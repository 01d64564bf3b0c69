/*
 * A singleton fade-through-black transition. StartCor enables the mask's collider to block input
 * and fades the mask in over 0.35 s. It runs the callback at full black, fades back out, then
 * removes the block.
 */
using UnityEngine;
using System.Collections;

public class BlackMaskTransit : MSingleton<BlackMaskTransit> {
	public UISprite blackMask;
	void Awake () {
		base.Awake();
	}

	public void StartCor(Callback callback){
		blackMask.collider.enabled = true;
		blackMask.alpha = 0.01f;
		StartCoroutine("TransitCor",callback);
	}

	IEnumerator TransitCor(Callback callback){
		float timer = 0;
		float time = 0.35f;
		while(timer<=time){
			timer += Time.deltaTime;
			// On the last frame timer/time passes 1, and Lerp clamps, so alpha ends at exactly 1.
			blackMask.alpha = Mathf.Lerp(0,1,timer/time);
			yield return null;
		}

		// The callback runs while the screen is fully covered, so changes it makes are hidden.
		callback();

		timer = 0;
		while(timer<=time){
			timer += Time.deltaTime;
			blackMask.alpha = Mathf.Lerp(1,0,timer/time);
			yield return null;
		}

		blackMask.collider.enabled = false;
		blackMask.alpha = 0;
	}
}
