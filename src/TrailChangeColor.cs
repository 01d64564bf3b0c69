/*
 * Turns the trail material red once the ball has passed more than one platform in a row, and
 * restores oriColor on a hit; Awake applies oriColor straight away.
 */
using UnityEngine;

public class TrailChangeColor : MonoBehaviour
{
    public Material mMat;
    public Color oriColor;

    public Color redColor;

    void Awake()
    {
        Messenger.AddListener<int>("Messenger_PassPlatform", PassPlatform);
        Messenger.AddListener("Messenger_BallHitCollider", BallHitCollider);

        BallHitCollider();
    }

    void PassPlatform(int continueCount)
    {
        if (continueCount > 1 && mMat != null)
        {
            mMat.SetColor("_TintColor", redColor);
        }
    }

    void BallHitCollider()
    {
        if (mMat != null)
        {
            mMat.SetColor("_TintColor", oriColor);
        }
    }
}
