/*
 * Returns this pooled ripple to Pool_Particle after duration seconds (0.2 by default) once Born is
 * called.
 */
using UnityEngine;

public class WaterRippleEffect : MonoBehaviour {
	public float duration=0.2f;

	public void Born()
	{
		Invoke("Despawn",duration);
	}

	void Despawn()
	{
		PoolManager.Pools["Pool_Particle"].Despawn(transform);
	}
}
