/*
 * Reacts when the ball enters a piano key's trigger. A key not tagged Fail plays its note and
 * tilts briefly with a rotation tween. It switches to the hit material and returns to the original
 * material when that tween finishes. It can also grow and tint a light line that hides itself
 * after its tween. DestroyPlatform stops these tweens and resets rotation, scale and material so
 * the key can be reused.
 */
using UnityEngine;

public class PianoKey : MonoBehaviour {

	public PianoType keySoundType=PianoType.piano_01;

	MeshRenderer lightLineMeshRenderer;
	Transform pianoKey;
	Transform lightLine;
	TweenScale lightLineTS;
	TweenRotation tr;
	bool isFail;

	MeshRenderer mMeshRenderer;
	Material oriMat;
	Material beMat;

	EventDelegate ed;
	EventDelegate ed1;
	void Awake () {
		pianoKey=transform;

		// Keys tagged Fail never play sound, tilt or change material.
		if(this.gameObject.CompareTag("Fail"))
			isFail=true;

		mMeshRenderer=GetComponent<MeshRenderer>();
		beMat=PlatformManager.Instance.pianoKeyBeHitMat;
		oriMat=PlatformManager.Instance.pianoKeyOriMat;

		// The callbacks are created once so that the Contains checks can detect an
		// already-registered delegate and avoid adding it twice.
		ed=new EventDelegate(new EventDelegate.Callback(HideLightLineRenderer));
		ed1=new EventDelegate(new EventDelegate.Callback(BeOriPianoKeyMat));
	}

	void OnTriggerEnter(Collider other) {
		if(other.gameObject.CompareTag("Ball"))
		{
			// The collider check skips keys whose trigger has been disabled. Sound and effects
			// also play only during active gameplay.
			if(!isFail && collider.enabled && GameController.IsGameActive)
			{
				SoundController.Instance.PlayPianoKey(keySoundType);
				PlayEffect();

				mMeshRenderer.material=beMat;
				// tr is the tween that PlayEffect just started. Hooking the restore callback to it
				// returns the key to its original material once the tilt ends.
				if(tr!=null && !tr.onFinished.Contains(ed1))
					tr.AddOnFinished(ed1);

			}
		}
	}

	void BeOriPianoKeyMat(){
		mMeshRenderer.material=oriMat;
	}

	public void PlayEffect()
	{
		PianoKeyPlay();
		LightLinePlay();

	}

	void PianoKeyPlay()
	{
		if(pianoKey==null)
			return;
		if(isFail)
			return;
		// Starts a 0.15 s rotation that keeps the key's Y angle and tilts it 3.5 degrees about X.
		// The shape of the motion follows the shared curve from PlatformManager.
		tr=UITweener.Begin<TweenRotation>(pianoKey.gameObject,0.15f);
		tr.from=pianoKey.localEulerAngles.y *Vector3.up;
		tr.to=pianoKey.localEulerAngles.y *Vector3.up+Vector3.right*3.5f;
		tr.animationCurve=PlatformManager.Instance.pianoKeyAnimaCurve;
	}

	void LightLinePlay()
	{
		if(lightLine==null)
			return;
		lightLineMeshRenderer.enabled=true;
		// Grows the line's Y scale from 0 to 0.75 over 1.5 s. The line is hidden again when the
		// tween finishes.
		lightLineTS=UITweener.Begin<TweenScale>(lightLineMeshRenderer.gameObject,1.5f);
		lightLineTS.from=new Vector3(1,0,1);
		lightLineTS.to=new Vector3(1,0.75f,1);
		lightLineTS.animationCurve=PlatformManager.Instance.pianoLightLineAnimaCurve;

		if(!lightLineTS.onFinished.Contains(ed))
			lightLineTS.AddOnFinished(ed);
		// Picks a random tint only when colours are configured. Reading .material gives this
		// renderer its own material, so other lines keep their tint.
		if(PlatformManager.Instance.lightLineColorArr.Length>0)
			lightLineMeshRenderer.material.
				SetColor("_TintColor", PlatformManager.Instance.lightLineColorArr[Random.Range(0, PlatformManager.Instance.lightLineColorArr.Length)]);
	}

	void HideLightLineRenderer()
	{
		lightLineMeshRenderer.enabled=false;
	}


	/// <summary>
	/// Disables both tweens before resetting the transforms, so a tween still running cannot
	/// overwrite the reset values.
	/// </summary>
	public void DestroyPlatform()
	{
		if(lightLineMeshRenderer!=null)
			lightLineMeshRenderer.enabled=false;
		if(lightLineTS!=null)
		{
			lightLineTS.enabled=false;
			lightLine.localScale=new Vector3(1,0,1);
		}
		
		if(tr!=null)
		{
			tr.enabled=false;
			// Keeps only the Y rotation, which removes the X tilt the key tween added.
			pianoKey.localRotation=Quaternion.Euler(Vector3.up*pianoKey.localEulerAngles.y);
		}
		
		if(!isFail)
		{
			mMeshRenderer.material=oriMat; 
		}
	}
}
