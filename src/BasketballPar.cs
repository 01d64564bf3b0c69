using UnityEngine;
using DG.Tweening;

public class BasketballPar : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.SetParent(transform.parent.parent);
	}
	 
	// Update is called once per frame
	void Update () {
	
	}
}
