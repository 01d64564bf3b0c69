/*
 * A score display with two layouts. ShowGameScore shows a large plain number. ShowBestScore shows
 * a smaller number over a background with a "Best : " prefix, which ShowScore puts before the
 * score. PlayAddScoreEffect replays a scale and position pulse that StopPlay cancels. The
 * best-score tip switches the label colour and shadow and toggles a particle effect, whose
 * emission limits the hide methods set.
 */
using UnityEngine;

public class ScoreCon : MonoBehaviour{
  public string[] spriteNameArr;
	
	public UISprite[] numSprite;
  public UILabel scoreLabel;
  public TweenScale scoreTweenSca;
  public TweenPosition scoreTweenPos;
  public GameObject bestScoreEffect;
	public UISprite scoreBg;

	// normal particle
	private ParticleSystem ps;
	public ParticleSystem ps1;
	public ParticleSystem ps2;
	public ParticleSystem ps3;

	Vector3[] firstPos = new Vector3[]{
		Vector3.right * 5,
		Vector3.left * 7.5f,
		Vector3.left * 20,
		Vector3.left * 32.5f,
		Vector3.left * 45,
		Vector3.left * 57.5f,
		Vector3.left * 70
	};

	/// <summary>
	/// The prefix persists between calls and is set only by the layout methods, so one of them
	/// should run before ShowScore.
	/// </summary>
	string preStr = string.Empty;
	
	public void ShowScore(int score){
		// The digit sprites are hidden; the score appears only in scoreLabel.
		for(int i = 0;i<numSprite.Length;i++){
			NGUITools.SetActive(numSprite[i].gameObject,false);
		}
		
		scoreLabel.text = preStr + score.ToString();
	}

	public void PlayAddScoreEffect(){
    scoreTweenSca.ResetToBeginning();
    scoreTweenSca.PlayForward();
    scoreTweenPos.ResetToBeginning();
    scoreTweenPos.PlayForward();
	}
  
  public void StopPlay(){
    // Both tweens are reset and disabled, then the label transform is set to their start values
    // directly.
    scoreTweenSca.ResetToBeginning();
    scoreTweenSca.enabled = false;
    scoreTweenPos.ResetToBeginning();
    scoreTweenPos.enabled = false;
    scoreLabel.transform.localScale = scoreTweenSca.from;
    scoreLabel.transform.localPosition = scoreTweenPos.from;
  }

	public void ShowBestScore(){
		// The particle system is fetched on first use and kept for the hide methods.
		if(ps == null){
			ps = bestScoreEffect.GetComponent<ParticleSystem>();
		}

		scoreLabel.alignment = NGUIText.Alignment.Center;
		scoreLabel.transform.localPosition = new Vector3(0,-2.4f,0);
		scoreLabel.fontSize = 32;

		scoreBg.enabled = true;
		preStr = "Best : ";
	}

	public void ShowGameScore(){
		scoreLabel.alignment = NGUIText.Alignment.Center;
		scoreLabel.transform.localPosition = new Vector3(0,-11.36f,0);
		scoreLabel.fontSize = 53;
		
		scoreBg.enabled = false;

		preStr = string.Empty;
	}

	public void HideBestScoreTip(){
		if(ps == null){
			ps = bestScoreEffect.GetComponent<ParticleSystem>();
		}
		scoreLabel.color = new Color(1,0.913725490196078f,0.423529411764706f);
		scoreLabel.effectStyle = UILabel.Effect.None;

		NGUITools.SetActive(bestScoreEffect,false);

		// These limits restore emission after TempHideBestScoreTip: 1, 50, 1 and 30 particles.
		ps.maxParticles = 1;
		ps1.maxParticles = 50;
		ps2.maxParticles = 1;
		ps3.maxParticles = 30;
	}

	public void TempHideBestScoreTip(){
		if(ps == null){
			ps = bestScoreEffect.GetComponent<ParticleSystem>();
		}
		// A zero limit stops new particles while the effect object stays active, unlike
		// HideBestScoreTip, which deactivates it.
		ps.maxParticles = 0;
		ps1.maxParticles = 0;
		ps2.maxParticles = 0;
		ps3.maxParticles = 0;
	}
	
	public void ShowBestScoreTip(){
		scoreLabel.color = new Color(1,0.772549019607843f,0.0941176470588235f);
		scoreLabel.effectStyle = UILabel.Effect.Shadow;

		NGUITools.SetActive(bestScoreEffect,true);
	}
}
