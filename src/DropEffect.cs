/*
 * Returns this particle effect to the Pool_Particle pool, then stops every particle system listed
 * in ps.
 */
using UnityEngine;

public class DropEffect : MonoBehaviour {

	public ParticleSystem[] ps;

	// Use this for initialization
	void Start () {
	
	}
	

	public void Despawn()
	{
		PoolManager.Pools["Pool_Particle"].Despawn(transform,true);
		for(int i=0;i<ps.Length;i++)
			ps[i].Stop();
	}
}
