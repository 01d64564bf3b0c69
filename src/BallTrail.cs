/*
 * Keeps at most one trail object active, chosen by the skin's TrailType, whose value is the index
 * into trailRenderers.
 */
using UnityEngine;

public class BallTrail : MSingleton<BallTrail>
{
    public enum TrailType
    {
        None = -1,
        Blue,
        Green,
        Brown,
        PS_Yellow,
        Cheese,
        BrownBrown,
    }

    public GameObject[] trailRenderers;
    private TrailType currType = TrailType.None;

    void Awake()
    {
        base.Awake();

        for (int i = 0; i < trailRenderers.Length; i++)
        {
            NGUITools.SetActive(trailRenderers[i], false);
        }
        Messenger.AddListener("Messenger_StartGame", InvokeShowCurrTrail);
        Messenger.AddListener("Messenger_Revive", InvokeShowCurrTrail);
    }

    public void SelectTrail(TrailType type)
    {
        if (type == currType)
            return;
        // Cancelling pending reshows matters when switching to None, because a queued InvokeMethod
        // would otherwise index trailRenderers with -1.
        CancelInvoke();
        if (currType != TrailType.None)
        {
            NGUITools.SetActive(trailRenderers[(int)currType], false);
        }
        if (type != TrailType.None)
        {
            NGUITools.SetActive(trailRenderers[(int)type], true);
        }

        currType = type;
    }

    /// <summary>
    /// On game start or revive the trail is hidden at once and re-enabled 0.5 s later; any earlier
    /// pending call is cancelled first, so the delay restarts.
    /// </summary>
    void InvokeShowCurrTrail()
    {
        if (currType == TrailType.None)
            return;

        CancelInvoke("InvokeMethod");
        Invoke("InvokeMethod", 0.5f);
        NGUITools.SetActive(trailRenderers[(int)currType], false);
    }

    void InvokeMethod()
    {
        NGUITools.SetActive(trailRenderers[(int)currType], true);
    }
}
