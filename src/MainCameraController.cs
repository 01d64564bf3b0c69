/*
 * Follows the ball downward only. The camera's y is the lower of the ball's y plus Yoffset and its
 * own y, so it never rises; x stays at 0 and z at posZ.
 */
using UnityEngine;

public class MainCameraController : MonoBehaviour
{
    public Transform ballTrans;

    private Transform mTrans;
    
    public float Yoffset;
    public float posZ;

    void Awake()
    {
        mTrans = transform;
    }

    void Update()
    {
        if (GameController.IsGameActive)
        {
            mTrans.position = new Vector3(0, Mathf.Min(ballTrans.position.y + Yoffset, mTrans.position.y), posZ);
        }
    }

    void ResetPostion()
    {
        mTrans.position = new Vector3(0f, 44.33154f, -50f);
    }
}
