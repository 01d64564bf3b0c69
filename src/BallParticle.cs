/*
 * Shows escalating speed-up particle effects while the ball keeps passing platforms, and clears
 * them when it hits something. The active skin picks one type per tier through SelectType. The
 * pass-platform message then switches effects on according to the consecutive count, and the hit
 * message turns all four tiers off. Each type's numeric value is its index into that tier's effect
 * array, so None (-1) is never used as an index.
 */
using UnityEngine;
using DG.Tweening;

public class BallParticle : MSingleton<BallParticle>
{
    private Transform fire01;
    private bool isShowFire01;

    /// <summary>
    /// There is one array per tier, indexed by the tier's enum value; each enum here has a single
    /// non-None value, so element 0 is the one used.
    /// </summary>
    public GameObject[] speedUp01Effects;
    public GameObject[] speedUp02Effects;
    public GameObject[] speedUp03Effects;
    public GameObject[] speedUp04Effects;

    private SpeedUp01Type currSpeedUp01Type = SpeedUp01Type.None;
    private SpeedUp02Type currSpeedUp02Type = SpeedUp02Type.None;
    private SpeedUp03Type currSpeedUp03Type = SpeedUp03Type.None;
    private SpeedUp04Type currSpeedUp04Type = SpeedUp04Type.None;

    public enum SpeedUp01Type
    {
        None = -1,
        Fire
    }

    public enum SpeedUp02Type
    {
        None = -1,
        FireSmoke
    }

    public enum SpeedUp03Type
    {
        None = -1,
        LargeFireSmoke
    }

    public enum SpeedUp04Type
    {
        None = -1,
        LargeFireSmokeLight
    }

    void Awake()
    {
        base.Awake();
        Messenger.AddListener<int>("Messenger_PassPlatform", PassPlatform);
        Messenger.AddListener("Messenger_BallHitCollider", HideParticle);

        // Every effect starts inactive, so a tier only appears once the pass count reaches it.
        for (int i = 0; i < speedUp01Effects.Length; i++)
        {
            NGUITools.SetActive(speedUp01Effects[i].gameObject, false);
        }
        for (int i = 0; i < speedUp02Effects.Length; i++)
        {
            NGUITools.SetActive(speedUp02Effects[i].gameObject, false);
        }
        for (int i = 0; i < speedUp03Effects.Length; i++)
        {
            NGUITools.SetActive(speedUp03Effects[i].gameObject, false);
        }
        for (int i = 0; i < speedUp04Effects.Length; i++)
        {
            NGUITools.SetActive(speedUp04Effects[i].gameObject, false);
        }
    }

    public void SelectType(SpeedUp01Type speedUp01Type, SpeedUp02Type speedUp02Type, SpeedUp03Type speedUp03Type, SpeedUp04Type speedUp04Type)
    {
        currSpeedUp01Type = speedUp01Type;
        currSpeedUp02Type = speedUp02Type;
        currSpeedUp03Type = speedUp03Type;
        currSpeedUp04Type = speedUp04Type;
    }

    /// <summary>
    /// Tier n needs continuousCount above n-1, and each tier that switches on turns off the tier
    /// below it. With all tiers set and a count of 3, tier 1 goes on then off, tier 2 goes on then
    /// off, tier 3 goes on and tier 4 is skipped, which leaves only tier 3. If tier 2 is None, its
    /// block is skipped, so tier 1 stays on alongside tier 3.
    /// </summary>
    private void PassPlatform(int continuousCount)
    {
        if (currSpeedUp01Type != SpeedUp01Type.None && continuousCount > 0)
        {
            NGUITools.SetActive(speedUp01Effects[(int)currSpeedUp01Type], true);
        }

        if (currSpeedUp02Type != SpeedUp02Type.None && continuousCount > 1)
        {
            NGUITools.SetActive(speedUp02Effects[(int)currSpeedUp02Type], true);

            if (currSpeedUp01Type != SpeedUp01Type.None)
            {
                NGUITools.SetActive(speedUp01Effects[(int)currSpeedUp01Type], false);
            }
        }

        if (currSpeedUp03Type != SpeedUp03Type.None && continuousCount > 2)
        {
            NGUITools.SetActive(speedUp03Effects[(int)currSpeedUp03Type], true);

            if (currSpeedUp02Type != SpeedUp02Type.None)
            {
                NGUITools.SetActive(speedUp02Effects[(int)currSpeedUp02Type], false);
            }
        }

        if (currSpeedUp04Type != SpeedUp04Type.None && continuousCount > 3)
        {
            NGUITools.SetActive(speedUp04Effects[(int)currSpeedUp04Type], true);

            if (currSpeedUp03Type != SpeedUp03Type.None)
            {
                NGUITools.SetActive(speedUp03Effects[(int)currSpeedUp03Type], false);
            }
        }
    }

    /// <summary>
    /// Turns off the selected effect of every tier that is not None, whatever the last count was.
    /// </summary>
    private void HideParticle()
    {
        if (currSpeedUp01Type != SpeedUp01Type.None)
        {
            NGUITools.SetActive(speedUp01Effects[(int)currSpeedUp01Type], false);
        }

        if (currSpeedUp02Type != SpeedUp02Type.None)
        {
            NGUITools.SetActive(speedUp02Effects[(int)currSpeedUp02Type], false);
        }

        if (currSpeedUp03Type != SpeedUp03Type.None)
        {
            NGUITools.SetActive(speedUp03Effects[(int)currSpeedUp03Type], false);
        }

        if (currSpeedUp04Type != SpeedUp04Type.None)
        {
            NGUITools.SetActive(speedUp04Effects[(int)currSpeedUp04Type], false);
        }
    }
}
