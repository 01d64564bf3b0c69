/*
 * Turns the platform around its Y axis from horizontal drags, using NGUI press and drag events.
 * OnDrag rotates the platform directly by a share of the finger movement and keeps the last four
 * per-drag offsets. A release with a long enough swipe turns their sum into an angular speed.
 * Update adds that speed to the angle and eases it to zero during active play. Messenger events
 * reset the motion on revive and on game start.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformControl : MonoBehaviour {

	public Transform platformTrans;

	public float maxRotateSpeed=100;
	public float minSwipeDistX;
	public float rotateSpeed=50;

	bool isActive;

	/// <summary>
	/// Angular speed in degrees per second. Drags and releases set it, and Update decays it.
	/// </summary>
	float currentAngleSpeed;

	float currentAngle;

	/// <summary>
	/// Keeps up to the four most recent per-drag angle offsets, oldest first, and is used to
	/// compute the release fling.
	/// </summary>
	List<float> speedList=new List<float>();

	Vector3 startPos=Vector3.zero;

	bool isRestart;

	bool onPressed;

	int touchID;

	void Awake(){
		Messenger.AddListener("Messenger_Revive",Revive);
		Messenger.AddListener("Messenger_StartGame",StartGame);
	}

	void Success()
	{
		platformTrans.localRotation=Quaternion.Euler(Vector3.zero);
		currentAngleSpeed=0;
		speedList=new List<float>();
		startPos=Vector3.zero;
		currentAngle=0;
	}

	/// <summary>
	/// A revive stops any spin but keeps the current angle, so the platform stays where it was.
	/// </summary>
	void Revive(){
		currentAngleSpeed=0;
		speedList=new List<float>();
		startPos=Vector3.zero;
	}

	void StartGame()
	{
		platformTrans.localRotation=Quaternion.Euler(Vector3.zero);
		currentAngleSpeed=0;
		speedList=new List<float>();
		startPos=Vector3.zero;
		currentAngle=0;
		// Marks that the first drag after a start should broadcast Messenger_TurnCylinder.
		isRestart=true;
	}
	
	// Update is called once per frame
	void Update () {
		if(GameController.IsGameActive && !GameUI.IsPressGameUIBtn)
		{
			// Exponential decay. At 60 fps the factor is about 0.17, so the speed loses roughly a
			// sixth each frame and is nearly gone after about half a second.
			currentAngleSpeed=Mathf.Lerp(currentAngleSpeed,0,10*Time.deltaTime);
			currentAngle+=currentAngleSpeed*Time.deltaTime;
			platformTrans.localRotation=Quaternion.Euler(Vector3.up*currentAngle);
		}
	}

	void OnPress (bool isPressed) {
		// Mouse input uses only X. When touches exist, the first touch's position is used instead.
		Vector3 mousePos=Vector3.right*Input.mousePosition.x;
		if(Input.touchCount>0)
			mousePos=Input.GetTouch(0).position;
		// Horizontal distance in pixels since the last recorded position, capped at
		// maxRotateSpeed.
		float swipeDist=Mathf.Clamp(Mathf.Abs(mousePos.x-startPos.x),0,maxRotateSpeed);
		// The first press starts a gesture. It remembers the NGUI touch id, clears the history and
		// stops any spin.
		if(isPressed && !onPressed)
		{
			onPressed=true;
			touchID=UICamera.currentTouchID;
			speedList.Clear();
			currentAngleSpeed=0;
			startPos=mousePos;
		}
		else if(touchID==UICamera.currentTouchID && swipeDist>minSwipeDistX)
		{
			onPressed=false;
			float tmpSpeed=0;
			for(int i=0;i<speedList.Count;i++)
				tmpSpeed+=speedList[i];
			// Fling speed is six times the summed recent offsets. For example, offsets of −2, −3
			// and −4 degrees give −54 degrees per second.
			currentAngleSpeed=6*tmpSpeed;
			startPos=mousePos;
		}
		else if(!isPressed && touchID==UICamera.currentTouchID)
			onPressed=false;

	}

	void OnDrag(Vector2 delta)
	{
		// Only the touch that started the gesture may drive the rotation.
		if(touchID==UICamera.currentTouchID)
		{
			Vector3 mousePos=Vector3.right*Input.mousePosition.x;
			if(Input.touchCount>0)
				mousePos=Input.GetTouch(0).position;
			float swipeDist=Mathf.Clamp(Mathf.Abs(mousePos.x-startPos.x),0,maxRotateSpeed);
			float swipeDistPer=swipeDist/Screen.width;
			// The offset is the capped pixel distance as a share of screen width, times
			// rotateSpeed. Dragging it right turns the angle negative. Example: 100 px right on a
			// 1000 px screen with rotateSpeed 50 gives 0.1 × 50, so −5 degrees.
			float oneFrameOffSet= -Mathf.Sign(mousePos.x-startPos.x)*swipeDistPer*rotateSpeed;
			if(isRestart)
			{
				Messenger.Broadcast("Messenger_TurnCylinder");
				isRestart=false;
			}
			currentAngleSpeed=0;
			// Here minSwipeDistX is compared with the screen-width share. Small moves still rotate
			// the platform but store 0, so they add nothing to a later fling.
			if(swipeDistPer<=minSwipeDistX)
				speedList.Add(0);
			else
				speedList.Add(oneFrameOffSet);
			if(speedList.Count>4)
				speedList.RemoveAt(0);
			currentAngle+=oneFrameOffSet;
			startPos=mousePos;
		}

	}
}
