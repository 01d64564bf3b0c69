/*
 * Turns the object about its local up axis at 50 degrees per second while it rises 1.25 units per
 * second.
 */
using UnityEngine;

public class MusicNoteRotate : MonoBehaviour {
	private float rotateSpeed=50;

	void Update () {
		transform.localEulerAngles-=Vector3.up*rotateSpeed*Time.deltaTime;	
		transform.position+=Vector3.up*rotateSpeed*Time.deltaTime*0.025f;
	}
}
