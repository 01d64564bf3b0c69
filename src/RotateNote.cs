/*
 * Spins the object around its local z axis at rotateSpeed degrees per second, every frame.
 */
using UnityEngine;

public class RotateNote : MonoBehaviour {
	public float rotateSpeed;

	bool isRotate = true;

	void Update () {
		if(isRotate){
			transform.localEulerAngles += Vector3.forward * Time.deltaTime * rotateSpeed;
		}
	}
}
