/*
 * Plays a hit animation when the ball enters this platform's trigger. On a platform tagged Fail,
 * the hit clip is played as the death animation. Otherwise the clip is played at 1.5× speed.
 */
using UnityEngine;

public class PlatformAnimation10 : MonoBehaviour {

	public Animation mAnima;

	public string beHitAnimaName;
	public string deadAnimaName;
	// Use this for initialization
	void Awake () {

		if(this.gameObject.CompareTag("Fail"))
		{
			// A Fail platform reuses the hit clip as its death clip. Layer 2 lets it override
			// clips on lower layers.
			deadAnimaName=beHitAnimaName;
			mAnima[deadAnimaName].layer=2;
		}
		else
		{
			mAnima[beHitAnimaName].layer=2;
			mAnima[beHitAnimaName].speed=1.5f;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.CompareTag("Ball"))
		{
			// CrossFade blends in over 0.1 s instead of cutting sharply from the current clip.
			if(this.gameObject.CompareTag("Fail"))
				mAnima.CrossFade(deadAnimaName,0.1f);
			else
				mAnima.CrossFade(beHitAnimaName,0.1f);
		}
	}
}
