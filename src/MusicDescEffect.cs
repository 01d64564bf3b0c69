/*
 * Shows a rotating pair of effects centred on an NGUI music description sprite. ShowEffect places
 * this object in the effect camera's world at the sprite's screen position. It sets two child
 * effects on opposite sides of that centre, starts the spin and shows the sprite. HideEffect stops
 * the spin and hides the sprite. Update spins the object about its local Z axis while active, and
 * the Z and X keys call Show and Hide directly.
 */
using UnityEngine;

public class MusicDescEffect : MSingleton<MusicDescEffect> {

	bool isRotate;
	public GameObject effect1;
	public GameObject effect2;

	public UISprite musicDescSprite;
	public Transform topUI;

	public Camera uiCamera;
	public Camera effectCamera;

	public float rotateSpeed=80;
	public float oriRadius=2.31f;

	void Awake () {
		base.Awake();
	}


	public void ShowEffect()
	{
		// Projects the sprite from the UI camera to screen pixels. It then maps those pixels into
		// the effect camera at a depth of 13.5, so the effect lines up with the sprite even though
		// the two cameras differ.
		transform.position=PointV2ToV3(new Vector2(uiCamera.WorldToScreenPoint(musicDescSprite.transform.position).x,
			uiCamera.WorldToScreenPoint(musicDescSprite.transform.position).y),13.5f);

		// The effects sit oriRadius apart on each side, scaled by the top UI's X scale. With the
		// defaults and a scale of 1, they sit 2.31 units left and right of the centre.
		effect1.transform.localPosition=Vector3.left*oriRadius*topUI.transform.localScale.x;
		effect2.transform.localPosition=Vector3.right*oriRadius*topUI.transform.localScale.x;
		isRotate=true;
		NGUITools.SetActive(musicDescSprite.gameObject,true);
	}

	public void HideEffect()
	{
		isRotate=false;
		NGUITools.SetActive(musicDescSprite.gameObject,false);
	}

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Z))
			ShowEffect();

		if(Input.GetKeyUp(KeyCode.X))
			HideEffect();

		if(isRotate)
			transform.localEulerAngles+=Vector3.forward*Time.deltaTime*rotateSpeed;
	}
				
	/// <summary>
	/// Converts pixel coordinates to 0–1 viewport coordinates by dividing by the screen size. For
	/// example, (540, 960) on a 1080×1920 screen becomes (0.5, 0.5).
	/// </summary>
	Vector3 PointV2ToV3(Vector2 v2, float z){
		Vector3 viewPortV3 = new Vector3(v2.x/Screen.width,v2.y/Screen.height, z);
		return effectCamera.ViewportToWorldPoint(viewPortV3);
	}
}
