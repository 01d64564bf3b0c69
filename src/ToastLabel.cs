/*
 * A singleton toast. Normal and Endless toasts share one group of labels whose position, colour,
 * shadow and text come from arrays indexed by the enum value. They replay the gathered tweens and
 * hide after 3 s. NewBest plays its own separate tweens and returns early. Awake gathers the alpha
 * and scale tweens into one list, so all of them restart and stop together.
 */
using UnityEngine;

public class ToastLabel : MSingleton<ToastLabel> {
	public TweenAlpha[] taArr;
	public TweenScale[] tsArr;
	public UILabel[] uiLabelArr;

	public UIWidget mUIWidget;
	public UIWidget newBestUIWidget;
	public TweenPosition newBestTP;
	public TweenScale newBestTS;
	public TweenAlpha newBestTA;

	System.Collections.Generic.List<UITweener> labelTweenList = new System.Collections.Generic.List<UITweener>();
  
	void Awake () {
		base.Awake();
		for(int i=0;i<taArr.Length;i++){
			labelTweenList.Add(taArr[i]);
		}
		for(int i=0;i<tsArr.Length;i++){
			labelTweenList.Add(tsArr[i]);
		}
	}

	/// <summary>
	/// The enum values 0 to 2 index the position, colour, shadow and text arrays below, so their
	/// order must match.
	/// </summary>
	public enum ToastType{
		Normal,
		Endless,
		NewBest
	}

	Vector3[] toastLocalPos = new Vector3[]{
		Vector3.up * -14,
    Vector3.up * -14,
    Vector3.up * 220
	};

	Color[] toastLabelColor = new Color[]{
		new Color(0,234f/255,1),
		new Color(7f/255,1,0),
		new Color(1,233f/255,108f/255)
	};

	Color[] toastShadowColor = new Color[]{
		new Color(0,50f/255,66f/255),
		new Color(43f/255,73f/255,1f/255),
		new Color(88f/255,35f/255,0)
	};

	string[] toastText = new string[]{
		"Normal",
		"Endless",
		"New Best"
	};

  public void ShowLabel(ToastType type){
		// NewBest neither touches mUIWidget nor schedules Despawn; it is hidden when the object is
		// disabled.
		if(type == ToastType.NewBest){
			newBestTP.ResetToBeginning();
			newBestTP.Play();

			newBestTS.ResetToBeginning();
			newBestTS.Play();

			newBestTA.ResetToBeginning();
			newBestTA.Play();

			return;
		}

		mUIWidget.alpha = 1;

		int t = (int)type;
		transform.localPosition = toastLocalPos[t];
		for(int i = 0;i < uiLabelArr.Length;i++){
			uiLabelArr[i].color = toastLabelColor[t];
			uiLabelArr[i].effectColor = toastShadowColor[t];
			uiLabelArr[i].text = toastText[t];
		}

		transform.localScale = Vector3.one;
		
		for(int i=0;i<labelTweenList.Count;i++){
			labelTweenList[i].ResetToBeginning();
			labelTweenList[i].enabled = false;
			// Toggling enabled before Play restarts each tween even if it is still running.
			labelTweenList[i].enabled = true;
			labelTweenList[i].Play();
		}

    // Cancelling the earlier call gives a repeated toast its full 3 s.
    CancelInvoke("Despawn");
    Invoke("Despawn",3f);
  }

  void Despawn(){
    for(int i=0;i<labelTweenList.Count;i++){
      labelTweenList[i].ResetToBeginning();
      labelTweenList[i].enabled = false;
    }

		// Alpha 0 hides the shared label group until the next ShowLabel sets it back to 1.
		mUIWidget.alpha = 0;
  }
	void OnDisable(){
		Despawn();

		// The NewBest widget and its tweens are reset separately, since Despawn covers only the
		// label group.
		newBestUIWidget.alpha = 0;
		newBestTA.enabled = false;
		newBestTP.enabled = false;
		newBestTS.enabled = false;
	}
}
