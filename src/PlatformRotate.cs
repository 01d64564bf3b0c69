/*
 * Swings the object about its local Y axis between two angles with a looping NGUI TweenRotation
 * whose curve comes from PlatformManager.
 */
using UnityEngine;

public class PlatformRotate : MonoBehaviour
{
    public float fromAngle;
    public float toAngle;

    public float speedR = 22.5f;

    private bool isCW;

    private TweenRotation tr;

    void Start()
    {
        // C# % keeps the sign of the dividend, so -90 stays -90 and then becomes 270 below, while
        // 450 becomes 90.
        fromAngle %= 360;
        toAngle %= 360;

        fromAngle += fromAngle < 0 ? 360 : 0;
        toAngle += toAngle < 0 ? 360 : 0;
        transform.localEulerAngles = Vector3.up * fromAngle;

        isCW = UnityEngine.Random.Range(0, 2) == 0;

        // Uses the shorter arc: from 350 to 10, the gap of 340 becomes 20, giving 20 / 22.5 ≈ 0.89
        // seconds at the default speed.
        float angle = Mathf.Abs(fromAngle - toAngle);
        if (angle > 180)
        {
            angle = 360 - angle;
        }

        Debug.Log(angle + " " + transform.parent.name);
        tr = TweenRotation.Begin(this.gameObject, angle / speedR, Quaternion.Euler(Vector3.up * fromAngle));
        tr.style = UITweener.Style.Loop;
        tr.animationCurve = MSingleton<PlatformManager>.Instance.platformRotateCurve;
        tr.from = Vector3.up * fromAngle;
        tr.to = Vector3.up * toAngle;
        tr.quaternionLerp = true;
    }

    /// <summary>
    /// OnEnable runs before Start on first activation, when the tween does not exist yet.
    /// </summary>
    void OnEnable()
    {
        if (tr != null)
            tr.enabled = true;
    }

    public void StopRotate()
    {
        if (tr != null)
            tr.enabled = false;
    }

    public void StartRotate()
    {
        if (tr != null)
            tr.enabled = true;
    }
}
