/*
 * Holds one ball skin's settings and, in Init, pushes each of them into the shared ball
 * singletons: the scale and rotate animation switches, the trail type, the speed-up particle
 * tiers, the death effect and the light point. The skin selector calls Hide on the outgoing skin
 * before it calls Init on the incoming one, so the colour-change listener stays attached only to
 * the active skin.
 */
using UnityEngine;

public class BallEntity : MonoBehaviour
{
    public bool isPlayScaleAnima;
    public bool isPlayRotateAnima;
    public BallTrail.TrailType trailType;
    public BallDead.DeadEffectType deadEffectType;
    public BallParticle.SpeedUp01Type speedUp01Type = BallParticle.SpeedUp01Type.None;
    public BallParticle.SpeedUp02Type speedUp02Type = BallParticle.SpeedUp02Type.None;
    public BallParticle.SpeedUp03Type speedUp03Type = BallParticle.SpeedUp03Type.None;
    public BallParticle.SpeedUp04Type speedUp04Type = BallParticle.SpeedUp04Type.None;
    public bool isYellowPoint = false;

    public BallChangeColor ballChangeColor;

    public void Init()
    {
        MSingleton<BallScale>.Instance.SetIsPlay(isPlayScaleAnima);
        MSingleton<BallRotate>.Instance.SetBallRotate(isPlayRotateAnima);
        MSingleton<BallTrail>.Instance.SelectTrail(trailType);
        MSingleton<BallParticle>.Instance.SelectType(speedUp01Type, speedUp02Type, speedUp03Type, speedUp04Type);
        MSingleton<BallDead>.Instance.ChangeDeadEffectType(deadEffectType);
        // The light point is set explicitly either way, so a previous skin's setting never carries
        // over.
        if (isYellowPoint)
            MSingleton<BallLightPoint>.Instance.Show();
        else
            MSingleton<BallLightPoint>.Instance.Hide();

        if (ballChangeColor != null)
        {
            ballChangeColor.AddListener();
        }
    }

    public void Hide()
    {
        if (ballChangeColor != null)
        {
            ballChangeColor.RemoveListener();
        }
    }
}
