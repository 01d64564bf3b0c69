/*
 * Caches the parts of a platform built from child objects. It records every collider below it with
 * its starting local pose, and every direct child with its starting local pose. It also records
 * the TweenPosition, the PlatformRotate components and the PianoKeys. Init runs once, from Awake
 * or from an earlier explicit call, and turns every collider into a trigger. The public lists and
 * dictionaries are filled by Init, so they are empty until it has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformEntity : MonoBehaviour {
	[HideInInspector]
	public List<Transform> colliderTransforms=new List<Transform>();
	[HideInInspector]
	public Collider[] colliders;
	[HideInInspector]
	public List<Collider> PlatformColliders=new List<Collider>();
	[HideInInspector]
	public Dictionary<Collider,Vector3> platformPartPos=new Dictionary<Collider,Vector3>();
	[HideInInspector]
	public Dictionary<Collider,Quaternion> platformPartRot=new Dictionary<Collider,Quaternion>();

	[HideInInspector]
	public List<Transform> platformPartTransforms=new List<Transform>();
	[HideInInspector]
	public Dictionary<Transform,Vector3> platformPartOriPos=new Dictionary<Transform,Vector3>();
	[HideInInspector]
	public Dictionary<Transform,Quaternion> platformPartOriRot=new Dictionary<Transform,Quaternion>();
	[HideInInspector]
	public TweenPosition tps;
	
	[HideInInspector]
	public List<PlatformRotate> platformRotateList=new List<PlatformRotate>();
	bool isInit;

	void Awake()
	{
		Init();
	}

	public void Init()
	{
		// The guard makes Init safe to call before Awake as well. Running it twice would throw,
		// because the dictionary Add calls would meet the same keys again.
		if(isInit)
			return;
		isInit=true;
		colliders=GetComponentsInChildren<Collider>();
		tps=GetComponent<TweenPosition>();

		PlatformRotate[] rotates=GetComponentsInChildren<PlatformRotate>();
		// The root's own PlatformRotate goes first. GetComponentsInChildren also returns it, so
		// the Contains check stops it from being added twice.
		if(GetComponent<PlatformRotate>()!=null)
			platformRotateList.Add(GetComponent<PlatformRotate>());
		for(int i=0;i<rotates.Length;i++)
			if(!platformRotateList.Contains(rotates[i]))
				platformRotateList.Add(rotates[i]);


		// Colliders are found at any depth, including this object. Each one's local position and
		// rotation are keyed by the collider itself.
		for(int i=0;i<colliders.Length;i++)
		{
			colliderTransforms.Add(colliders[i].transform);
			PlatformColliders.Add(colliders[i]);
			platformPartPos.Add(colliders[i],colliders[i].transform.localPosition);
			platformPartRot.Add(colliders[i],colliders[i].transform.localRotation);
			// Forcing triggers means contact with the ball comes in through OnTriggerEnter in
			// components such as PianoKey and PlatformAnimation10.
			colliders[i].isTrigger=true;
		}

		// Only direct children are recorded here, unlike the colliders, which are gathered from
		// every depth.
		for(int i=0;i<transform.childCount;i++)
		{
			platformPartTransforms.Add(transform.GetChild(i));
			platformPartOriPos.Add(transform.GetChild(i),transform.GetChild(i).localPosition);
			platformPartOriRot.Add(transform.GetChild(i),transform.GetChild(i).localRotation);
		}
		
		pianoKeyArr=GetComponentsInChildren<PianoKey>();
	}

	[HideInInspector]
	public PianoKey[] pianoKeyArr;

	public void Reset()
	{
	}

}
