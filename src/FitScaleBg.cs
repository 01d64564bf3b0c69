/*
 * Widens the x scale on Awake by the screen width divided by 0.6 × height.
 */
using UnityEngine;

public class FitScaleBg : MonoBehaviour
{
    void Awake()
    {
        float ratio = Screen.width / (0.6f * Screen.height);

        transform.localScale = new Vector3(transform.localScale.x * ratio, transform.localScale.y, 1);
    }
}
