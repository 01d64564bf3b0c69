/*
 * Adapts a widget on Awake to screens whose height-to-width ratio differs from 800/480. On wider
 * screens it stretches the widget's width. On taller screens it shrinks the whole transform and,
 * for Top or Bottom, moves it so that edge stays in place.
 */
using UnityEngine;

public class FitScaleWidget : MonoBehaviour
{
    public UIWidget widget;

    public BorderType type = BorderType.Center;

    public enum BorderType
    {
        Top,
        Bottom,
        Center
    }

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (widget == null)
        {
            widget = GetComponent<UIWidget>();
        }

        // The reference is 800/480 ≈ 1.667. A 1080×1920 screen gives 1.778, so it takes the taller
        // branch: ratio 800 / 1.778 = 450 and fixRatio 450 / 480 = 0.9375.
        float standardRatio = 800f / 480f;
        float currRatio = (float)Screen.height / Screen.width;

        if (standardRatio >= currRatio)
        {
            // A 720×1080 screen (1.5) gives 720 / 648 ≈ 1.111, so a width of 480 becomes 533.
            float ratio = Screen.width / (0.6f * Screen.height);

            widget.width = (int)(widget.width * ratio);
        }
        else
        {
            float ratio = 800 / currRatio;
            float fixRatio = ratio / 480f;

            transform.localScale = Vector3.one * fixRatio;

            if (type == BorderType.Top)
            {
                // The shift is half the height lost by scaling. With a centered pivot, this keeps
                // the top edge where it was.
                transform.localPosition += Vector3.up * (widget.height / 2f - widget.height / 2f * fixRatio);
            }
            else if (type == BorderType.Bottom)
            {
                transform.localPosition -= Vector3.up * (widget.height / 2f - widget.height / 2f * fixRatio);
            }
        }
    }
}
