using UnityEngine;

public class FitScale_Windows : MonoBehaviour
{
    void Start()
    {
        float dpi_w = Screen.width;
        float dpi_h = Screen.height;
        if (dpi_w / dpi_h < 0.6f)
        {
            float ratio = 800 / (dpi_h / dpi_w) / 480f;

            transform.localScale = Vector3.one * ratio;
        }
    }

    public float GetRatio()
    {
        float dpi_w = Screen.width;
        float dpi_h = Screen.height;
        if (dpi_w / dpi_h < 0.6f)
        {
            float ratio = 800 / (dpi_h / dpi_w) / 480f;

            return ratio;
        }

        return 1;
    }
}
