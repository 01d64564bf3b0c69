/*
 * A combo popup. ShowComTip sets the number, and FadeOut pops the widget to 1.4 scale in 0.1 s and
 * restores colour and background widths. After 0.1 s FadeAway starts an alpha tween to 0, which
 * runs 0.5 s after a 0.5 s delay, while a coroutine blends the label colour and shrinks the
 * backgrounds over the same span. A new combo inside that window cancels the pending fade and
 * starts over.
 */
using UnityEngine;
using System.Collections;

public class ComboTipCon : MonoBehaviour{
	public UILabel numLabel;
	public UIWidget mUIWidget;
	public AnimationCurve fadeOutAnimaCurve;
	public AnimationCurve fadeAwayAnimaCurve;
	public UISprite[] bgSprite;
	public int[] bgSpriteWidth;
	public Color numLabelOriColor;
	public Color numLabelBeColor;

	private TweenScale ts;
	private TweenAlpha ta;

	public void ShowComTip(int num){
		numLabel.text = "[i]" + num + "[/i]";

		// Cancelling the pending call lets rapid combos restart the popup instead of fading
		// mid-pop.
		CancelInvoke("FadeAway");
		FadeOut();
		Invoke("FadeAway",0.1f);
	}

	void FadeAway(){
		// A coroutine cannot start on an inactive object, so the fade is skipped then.
		if(!gameObject.activeInHierarchy)return;

		StartCoroutine("FadeAwayCor");

		mUIWidget.alpha = 1;
		// Duration 0.5 s, target alpha 0, delay 0.5 s, which lines up with the coroutine's 0.5 s
		// wait.
		ta = TweenAlpha.Begin(gameObject,0.5f,0,0.5f);
		ta.from = 1;
		ta.to = 0;
		ta.animationCurve = fadeAwayAnimaCurve;
	}

	void FadeOut(){
		// Stops a running FadeAwayCor so it does not keep shrinking the backgrounds after they are
		// reset below.
		StopAllCoroutines();

		transform.localScale = Vector3.one;
		ts = TweenScale.Begin(gameObject,0.1f,Vector3.one * 1.4f);
		ts.from = Vector3.one;
		ts.to = Vector3.one * 1.4f;
		ts.animationCurve = fadeOutAnimaCurve;

		mUIWidget.alpha = 1;
		numLabel.color = numLabelOriColor;
		for(int i=0;i<bgSprite.Length;i++){
			// bgSpriteWidth runs parallel to bgSprite and needs at least as many entries.
			bgSprite[i].width = bgSpriteWidth[i];
		}	
	}

	IEnumerator FadeAwayCor(){
		yield return new WaitForSeconds(0.5f);
		float timer = 0;
		while(timer<0.5f){
			timer += Time.deltaTime;
			numLabel.color = Color.Lerp(numLabelOriColor,numLabelBeColor,timer/0.5f);

			for(int i=0;i<bgSprite.Length;i++){
				// For example, a full width of 200 at timer 0.25 gives 100.
				bgSprite[i].width = (int)Mathf.Lerp(bgSpriteWidth[i],0,timer/0.5f);
			}
			yield return null;
		}
      
	}

	void OnDisable(){
		if(ts!=null){
			ts.enabled = false;
		}
		if(ta!=null){
			ta.enabled = false;
		}
		// The popup is hidden and unscaled on disable, so the next show starts from a clean state.
		mUIWidget.alpha = 0;
		transform.localScale = Vector3.one;
	}
}
