/*
 * A pooled particle effect that returns itself to Pool_Particle five seconds after Spawn is
 * called.
 */
using UnityEngine;

public class DeadEffect : MonoBehaviour {
	public void Spawn()
	{
		Invoke("Despawn", 5);
	}

	public void Despawn()
	{
		PoolManager.Pools["Pool_Particle"].Despawn(transform);
	}
}
