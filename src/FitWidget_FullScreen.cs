/*
 * Stretches a widget's width on Awake by the screen width over 0.6 × height, using its own
 * UIWidget if none is assigned.
 */
using UnityEngine;

public class FitWidget_FullScreen : MonoBehaviour {

    public UIWidget mUIWidget;

    void Awake()
    {
        if (mUIWidget == null)
        {
            mUIWidget = GetComponent<UIWidget>();
        }

        float ratio = Screen.width / (0.6f * Screen.height);
        mUIWidget.width = (int)(mUIWidget.width * ratio);
    }

}
