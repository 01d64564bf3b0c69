// Stand-in for the NGUI UI library: widgets, labels, sprites, sliders, grids, buttons, the UI camera's
// touch id and NGUITools. They keep what the scripts set and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
    }

    public string text = "";
    public int fontSize = 16;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1f;

    /// <summary>Sizes the widget to its sprite; the stand-in's sprites are square, 100 pixels a side.</summary>
    public void MakePixelPerfect()
    {
        width = 100;
        height = 100;
    }
}

public class UITexture : UIWidget { }

public class UISlider : MonoBehaviour
{
    public float value;
}

/// <summary>Lays its active children out in one column, cellHeight apart.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 100f;

    public void Reposition()
    {
        int row = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
                child.localPosition = Vector3.down * cellHeight * row++;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition()
    {
        transform.localPosition = Vector3.zero;
    }
}

/// <summary>Runs its On Click entries when it is tapped.</summary>
public class UIButton : MonoBehaviour
{
    public string normalSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        foreach (EventDelegate del in onClick)
            del.Execute();
    }
}

public class UIButtonScale : MonoBehaviour
{
    public string normalSpriteName;
    public string pressSpriteName;
}

public class UICamera : MonoBehaviour
{
    /// <summary>The touch the current event comes from; -1 is the mouse.</summary>
    public static int currentTouchID = -1;
}

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
            go.SetActive(state);
    }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    public void Execute() { callback(); }
}
