using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UIFrame;
using UnityEngine;

/// <summary>
/// The host's part: loads the scene, runs frames and turns typed lines into touches and taps.
///   wait SECONDS          run the game for that long
///   drag PIXELS           swipe the tower (a positive swipe goes right; one pixel turns it one degree)
///   click NAME[:N]        tap the Nth object of that name that the screen shows
///   screen                what the screen shows
///   quit
/// An optional first argument seeds the random generator.
/// </summary>
public static class Program
{
    static float mouseX = 240f;

    public static void Main(string[] args)
    {
        if (args.Length > 0)
            UnityEngine.Random.InitState(int.Parse(args[0]));
        Prefabs.Register();
        Host.LoadScene(Scene.Build);
        Host.RunFrame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Console.WriteLine("> " + string.Join(" ", words));
            if (words[0] == "quit")
                return;
            if (words[0] == "wait" && words.Length == 2)
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "drag" && words.Length == 2)
                Drag(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "click" && words.Length == 2)
                Click(words[1]);
            else if (words[0] == "screen")
                Show();
            else
                Console.WriteLine("commands: wait SECONDS | drag PIXELS | click NAME[:N] | screen | quit");
        }
    }

    static void Wait(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Host.FrameTime); i++)
            Host.RunFrame();
    }

    /// <summary>Presses on the touch area, moves thirty pixels a frame and lets go where it stopped.</summary>
    static void Drag(float pixels)
    {
        GameObject target = Scene.TouchArea.gameObject;
        UICamera.currentTouchID = -1;
        Input.mousePosition = new Vector3(mouseX, 400f, 0f);
        target.SendMessage("OnPress", true);
        while (Math.Abs(pixels) > 0.001f)
        {
            float step = Math.Sign(pixels) * Math.Min(30f, Math.Abs(pixels));
            pixels -= step;
            mouseX += step;
            Input.mousePosition = new Vector3(mouseX, 400f, 0f);
            target.SendMessage("OnDrag", new Vector2(step, 0f));
            Host.RunFrame();
        }
        target.SendMessage("OnPress", false);
    }

    /// <summary>
    /// Sends OnClick to the Nth object of that name that shows, as the UI camera does, while its collider
    /// is on and no window that stands later in the scene is open over it with its mask.
    /// </summary>
    static void Click(string name)
    {
        string[] parts = name.Split(':');
        int nth = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        List<GameObject> found = Host.FindAll(parts[0]);
        if (found.Count < nth)
        {
            Console.WriteLine("click: " + name + " is not on the screen");
            return;
        }
        GameObject go = found[nth - 1];
        Collider collider = go.GetComponent<Collider>();
        if (collider == null || !collider.enabled || Covered(go.transform))
        {
            Console.WriteLine("click: " + name + " does not respond");
            return;
        }
        go.SendMessage("OnClick");
    }

    static bool Covered(Transform button)
    {
        BaseUI own = WindowOf(button);
        bool later = false;
        foreach (BaseUI window in MSingleton<UIManager>.Instance.GetComponentsInChildren<BaseUI>(true))
        {
            if (later && window.gameObject.activeInHierarchy && window.bgMask.activeInHierarchy)
                return true;
            later = later || window == own;
        }
        return false;
    }

    /// <summary>The window that holds t, or null for the top of the UI.</summary>
    static BaseUI WindowOf(Transform t)
    {
        BaseUI window = null;
        for (; t != null; t = t.parent)
            if (t.GetComponent<BaseUI>() != null)
                window = t.GetComponent<BaseUI>();
        return window;
    }

    static void Show()
    {
        Console.WriteLine("screen:");
        foreach (GameObject go in Host.FindAll(null))
            ShowWidget(go);

        Transform ball = Ball.Instance.transform;
        string trails = "";
        foreach (TrailRenderer trail in ball.GetComponentsInChildren<TrailRenderer>())
            if (trail.transform.parent == ball)
                trails += " with " + trail.name;
        foreach (BallEntity skin in Scene.BallModel.GetComponentsInChildren<BallEntity>(true))
            if (skin.gameObject.activeSelf)
                Console.WriteLine("  ball: " + skin.name + " " + skin.GetComponent<Renderer>().material.name + trails + (Scene.BallModel.gameObject.activeInHierarchy ? "" : " (burst)") + " at height " + ball.position.y.ToString("F1", CultureInfo.InvariantCulture));
        Console.WriteLine("  platform under ball: " + PlatformRow(ball.position));
        if (PlatformManager.GetCurrPlatform() != null)
            Console.WriteLine("  platform: " + PlatformManager.GetCurrPlatform().name);
        List<float> heights = new List<float>();
        Transform tower = PlatformManager.Instance.transform;
        for (int i = 0; i < tower.childCount; i++)
            if (tower.GetChild(i).gameObject.activeSelf)
                heights.Add(tower.GetChild(i).localPosition.y);
        heights.Sort();
        heights.Reverse();
        Console.WriteLine("  tower: platforms at " + string.Join(" ", heights.ConvertAll(h => h.ToString("F0", CultureInfo.InvariantCulture))));

        List<string> effects = new List<string>();
        foreach (string effect in Prefabs.Effects)
        {
            int count = Host.FindAll(effect + "(Clone)").Count;
            if (count > 0)
                effects.Add(effect + " x" + count);
        }
        Console.WriteLine("  effects: " + (effects.Count > 0 ? string.Join(", ", effects) : "none"));
        Console.WriteLine("  colours: trail " + Scene.TrailMaterial.GetColor("_TintColor") + ", background " + Scene.BackgroundMaterial.GetColor("_MainColor"));
    }

    static void ShowWidget(GameObject go)
    {
        BaseUI ui = WindowOf(go.transform);
        string window = ui != null ? ui.name : "Top";

        UILabel label = go.GetComponent<UILabel>();
        if (label != null && label.enabled && label.text.Length > 0 && Alpha(go.transform) > 0.01f)
            Console.WriteLine("  " + window + " label " + go.name + ": " + label.text);
        UISlider slider = go.GetComponent<UISlider>();
        if (slider != null)
            Console.WriteLine("  " + window + " slider " + go.name + ": " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
        UISprite sprite = go.GetComponent<UISprite>();
        Collider button = go.GetComponent<Collider>();
        if (button != null && window != "Top" && go.name != "BgMask")
            Console.WriteLine("  " + window + " button " + go.name + (sprite != null ? " [" + sprite.spriteName + "]" : "") + (button.enabled ? "" : " (off)"));
        if (sprite != null && go.name == "Process")
            Console.WriteLine("  " + window + " progress: " + sprite.fillAmount.ToString("F2", CultureInfo.InvariantCulture));
    }

    static float Alpha(Transform t)
    {
        float alpha = 1f;
        for (; t != null; t = t.parent)
        {
            UIWidget widget = t.GetComponent<UIWidget>();
            if (widget != null)
                alpha *= widget.alpha;
        }
        return alpha;
    }

    /// <summary>
    /// What lies under the ball on the platform it is over, then round the ring every ten degrees: each
    /// run of the same kind with the swipe that brings its middle under the ball.
    /// </summary>
    static string PlatformRow(Vector3 ball)
    {
        Transform platform = PlatformManager.GetCurrPlatform();
        if (platform == null || !platform.gameObject.activeInHierarchy)
            return "none";
        string[] kinds = new string[36];
        for (int i = 0; i < kinds.Length; i++)
            kinds[i] = KindAt(platform, Quaternion.Euler(0f, i * 10 - 170, 0f) * ball);
        int start = 0;
        while (start < kinds.Length - 1 && kinds[start] == kinds[(start + kinds.Length - 1) % kinds.Length])
            start++;
        StringBuilder row = new StringBuilder(KindAt(platform, ball) + " | round:");
        for (int first = start; first < start + kinds.Length; )
        {
            int last = first;
            while (last + 1 < start + kinds.Length && kinds[(last + 1) % kinds.Length] == kinds[first % kinds.Length])
                last++;
            row.Append(" " + kinds[first % kinds.Length] + " " + Angle(first * 10) + ".." + Angle(last * 10) + " (drag " + Angle((first + last) * 5) + "),");
            first = last + 1;
        }
        return row.ToString().TrimEnd(',');
    }

    /// <summary>Ten degrees times the sample's index, from -170, kept within -180..180.</summary>
    static int Angle(int fromFirst)
    {
        int a = (fromFirst - 170) % 360;
        return a > 180 ? a - 360 : a <= -180 ? a + 360 : a;
    }

    static string KindAt(Transform platform, Vector3 point)
    {
        foreach (BoxCollider box in platform.GetComponentsInChildren<BoxCollider>())
        {
            if (!box.enabled)
                continue;
            Vector3 local = box.transform.InverseTransformPoint(new Vector3(point.x, box.transform.position.y, point.z)) - box.center;
            if (Mathf.Abs(local.x) <= box.size.x / 2f && Mathf.Abs(local.z) <= box.size.z / 2f)
                return box.CompareTag("Fail") ? "fail" : box.CompareTag("Success") ? "success" : "key";
        }
        return "gap";
    }
}
