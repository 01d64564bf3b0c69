/*
 * MonoBehaviour whose Start and Update methods are empty.
 */
using UnityEngine;

public class ScoreController : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
