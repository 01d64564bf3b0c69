using UnityEngine;
using System.Collections;

/// <summary>
/// Shows where a passed platform breaks: the theme's break effect, or the super break effect after a
/// streak, from Pool_Particle, returned to the pool when it has played.
/// </summary>
public class PlatformBreakEffect : MSingleton<PlatformBreakEffect>
{
    public float duration = 1.5f;

    public void ShowBreakEffect(Transform platform)
    {
        ShowEffect(ConstantVar.ResourcePath_Particle_BreakEffect, platform);
    }

    public void ShowSuperBreakEffect(Transform platform)
    {
        ShowEffect(ConstantVar.ResourcePath_Particle_SuperBreakEffect, platform);
    }

    private void ShowEffect(string path, Transform platform)
    {
        Transform effect = MSingleton<PoolController>.Instance.SpawnItem(path, "Pool_Particle");
        effect.position = platform.position;
        effect.rotation = platform.rotation;
        StartCoroutine("DespawnEffect", effect);
    }

    IEnumerator DespawnEffect(Transform effect)
    {
        yield return new WaitForSeconds(duration);
        PoolManager.Pools["Pool_Particle"].Despawn(effect, true);
    }
}
