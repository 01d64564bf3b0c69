/*
 * Spawns pooled goal and shock particle effects and returns each to the particle pool after a
 * fixed delay, using a coroutine. Shock effects appear at the ball's position, and only when the
 * theme allows drop effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleSystemController : MSingleton<ParticleSystemController>
{
    public Material boingMat;
    public Texture[] motivateTipTexture;

    void Awake()
    {
        base.Awake();
    }

    public void ShowGoalEffect(Transform parent)
    {
        Transform instance = MSingleton<PoolController>.Instance.SpawnItem(ConstantVar.ResourcePath_Particle_GoalEffect, "Pool_Particle");
        instance.SetParent(parent, false);
        instance.localPosition = Vector3.zero;
        // Euler(Vector3.left * 90) is a -90 degree turn about x, which tilts the effect relative
        // to its parent.
        instance.localRotation = Quaternion.Euler(Vector3.left * 90f);
        StartCoroutine("DespawnGoalEffect", instance);
    }

    IEnumerator DespawnGoalEffect(Transform effect)
    {
        yield return new WaitForSeconds(1.5f);
        PoolManager.Pools["Pool_Particle"].Despawn(effect, true);
    }

    public void ShowShockEffect()
    {
        if (!MSingleton<ThemeManager>.Instance.IsShowDropEffect)
            return;

        Transform instance = MSingleton<PoolController>.Instance.SpawnItem(ConstantVar.ResourcePath_Particle_ShockEffect, "Pool_Particle");
        instance.localRotation = Quaternion.identity;
        instance.position = MSingleton<Ball>.Instance.transform.position;
        StartCoroutine("DespawnShockEffect", instance);
    }

    /// <summary>
    /// Counts below 3 show nothing. The texture index is capped at 10, so a count of 4 uses texture
    /// 4 and a count of 15 uses texture 10, which means motivateTipTexture needs at least 11
    /// entries.
    /// </summary>
    public void ShowShockEffect(int count)
    {
        if (!MSingleton<ThemeManager>.Instance.IsShowDropEffect || count < 3)
            return;

        Transform instance = MSingleton<PoolController>.Instance.SpawnItem(ConstantVar.ResourcePath_Particle_ShockEffect, "Pool_Particle");
        instance.localRotation = Quaternion.identity;
        instance.position = MSingleton<Ball>.Instance.transform.position;
        boingMat.SetTexture("_MainTex", motivateTipTexture[Mathf.Min(count,10)]);
        StartCoroutine("DespawnShockEffect", instance);
    }

    IEnumerator DespawnShockEffect(Transform effect)
    {
        yield return new WaitForSeconds(3);
        PoolManager.Pools["Pool_Particle"].Despawn(effect, true);
    }
}
