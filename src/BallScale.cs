/*
 * Plays the ball's scale clip at animaSpeed times its normal speed when enabled; disabling stops
 * the clip and resets the scale to one, so the ball is not left mid-animation.
 */
using UnityEngine;

public class BallScale : MSingleton<BallScale>
{
    private Animation anima;
    public AnimationClip scaleAnimaClip;
    public float animaSpeed = 6;

    private bool isPlay;

    void Awake()
    {
        base.Awake();
        anima = animation;
        anima[scaleAnimaClip.name].speed = animaSpeed;
    }

    public void PlayScaleAnima()
    {
        if (!isPlay)
            return;
        
        anima.Play();
    }

    public void StopPlay()
    {
        anima.Stop();

        transform.localScale = Vector3.one;
    }

    public void SetIsPlay(bool isPla)
    {
        isPlay = isPla;

        if (!isPlay)
        {
            StopPlay();
        }
    }
}
