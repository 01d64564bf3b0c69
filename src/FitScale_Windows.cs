/*
 * Shrinks the object on screens narrower than a 0.6 width-to-height ratio. Start applies the
 * factor, and GetRatio returns the same factor, or 1 on other screens.
 */
using UnityEngine;

public class FitScale_Windows : MonoBehaviour
{
    void Start()
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        if (screenWidth / screenHeight < 0.6f)
        {
            // A 1080×2160 screen gives 800 / 2 / 480 ≈ 0.833.
            float ratio = 800 / (screenHeight / screenWidth) / 480f;

            transform.localScale = Vector3.one * ratio;
        }
    }

    public float GetRatio()
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        if (screenWidth / screenHeight < 0.6f)
        {
            float ratio = 800 / (screenHeight / screenWidth) / 480f;

            return ratio;
        }

        return 1;
    }
}
