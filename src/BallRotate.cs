/*
 * Spins the ball about the left axis during play and, on each platform hit, tweens it to a random
 * orientation. Both only run after the active skin calls SetBallRotate(true), and the hit tween is
 * skipped for the football01 theme. Turning rotation off snaps the ball back to identity and
 * disables any running tween.
 */
using UnityEngine;
using System;

public class BallRotate : MSingleton<BallRotate>
{
    public AnimationCurve curve;
    public float duration = 0.2f;

    private bool isRotate = false;
    private TweenRotation tr;

    private float startRotateSpeed = 5f;
    private float endRotateSpeed = 20f;
    private float rotateSpeed;
    private float crossSpeed = 1500f;
    private bool isStartDrop = false;

    void Awake()
    {
        base.Awake();
        Messenger.AddListener("Messenger_BallHitPlatform", RePlayRotateAnim);
        Messenger.AddListener<int>("Messenger_PassPlatform", Pass);

        // Both speeds start at 5, so the spin stays at 5 until the first pass raises the target to
        // 20.
        startRotateSpeed = endRotateSpeed = 5f;
    }

    private void RePlayRotateAnim()
    {
        if (!isRotate)
            return;

        if (MSingleton<ThemeManager>.Instance.themeType == ThemeType.football01)
            return;

        tr = TweenRotation.Begin(gameObject, duration, transform.localRotation);
        tr.from = transform.localEulerAngles;
        tr.to = new Vector3(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f));
        tr.animationCurve = curve;
        rotateSpeed = 0f;
    }

    private void Pass(int continueCount)
    {
        endRotateSpeed = 20f;
    }

    public void SetBallRotate(bool isRot)
    {
        isRotate = isRot;

        if (!isRotate)
        {
            transform.localRotation = Quaternion.identity;
            if (tr != null)
            {
                tr.enabled = false;
            }
        }
    }
    
    void Update()
    {
        if (!GameController.IsGameActive || !isRotate)
        {
            rotateSpeed = 0f;
            return;
        }
        
        // MoveTowards steps from startRotateSpeed toward endRotateSpeed by crossSpeed * deltaTime.
        // At 60 fps that step is 25, which is larger than the gap of 15, so the speed reaches 20
        // in a single frame.
        rotateSpeed = Mathf.MoveTowards(startRotateSpeed, endRotateSpeed, crossSpeed * Time.deltaTime);

        transform.RotateAround(Vector3.left, rotateSpeed * Time.deltaTime);
    }
}
