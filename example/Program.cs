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
///   click OBJECT HANDLER  tap a button whose On Click entry calls HANDLER on OBJECT (NAME:N for the Nth of that name)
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
            else if (words[0] == "click" && words.Length == 3)
                Click(words[1], words[2]);
            else if (words[0] == "screen")
                Show();
            else
                Console.WriteLine("commands: wait SECONDS | drag PIXELS | click OBJECT HANDLER | screen | quit");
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
        GameObject target = Scene.Touch.gameObject;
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

    static void Click(string name, string handler)
    {
        string[] parts = name.Split(':');
        int nth = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        List<GameObject> found = Host.FindAll(parts[0]);
        if (found.Count < nth)
        {
            Console.WriteLine("click: no " + name + " on the screen");
            return;
        }
        GameObject go = found[nth - 1];
        Collider collider = go.GetComponent<Collider>();
        if (collider != null && !collider.enabled)
        {
            Console.WriteLine("click: " + name + " does not respond");
            return;
        }
        go.SendMessage(handler);
    }

    static void Show()
    {
        Console.WriteLine("screen:");
        foreach (GameObject go in Host.FindAll(null))
            ShowWidget(go);

        Transform ball = Ball.Instance.transform;
        foreach (BallEntity skin in Scene.BallModel.GetComponentsInChildren<BallEntity>(true))
            if (skin.gameObject.activeSelf)
                Console.WriteLine("  ball: " + skin.name + " " + skin.GetComponent<Renderer>().material.name + (Scene.BallModel.gameObject.activeInHierarchy ? "" : " (burst)") + " at height " + ball.position.y.ToString("F1", CultureInfo.InvariantCulture));
        Console.WriteLine("  platform under ball: " + PlatformRow(ball.position));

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
        string window = "Top";
        for (Transform t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<BaseUI>() != null)
                window = t.name;

        UILabel label = go.GetComponent<UILabel>();
        if (label != null && label.enabled && label.text.Length > 0 && Alpha(go.transform) > 0.01f)
            Console.WriteLine("  " + window + " label " + go.name + ": " + label.text);
        UISlider slider = go.GetComponent<UISlider>();
        if (slider != null)
            Console.WriteLine("  " + window + " slider " + go.name + ": " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite != null && go.name.EndsWith("Btn"))
            Console.WriteLine("  " + window + " button " + go.name + " [" + sprite.spriteName + "]");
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
    /// What lies under the ball on the platform it is over, then round the ring: each run of the same
    /// kind by the swipe that brings it under the ball, gaps with the swipe to their middle.
    /// </summary>
    static string PlatformRow(Vector3 ball)
    {
        Transform platform = PlatformManager.GetCurrPlatform();
        if (platform == null || !platform.gameObject.activeInHierarchy)
            return "none";
        StringBuilder row = new StringBuilder(KindAt(platform, ball) + " | round:");
        string kind = null;
        int from = 0;
        for (int d = -170; d <= 190; d += 10)
        {
            string next = d <= 180 ? KindAt(platform, Quaternion.Euler(0f, d, 0f) * ball) : null;
            if (next == kind)
                continue;
            if (kind != null)
                row.Append(" " + kind + " " + from + ".." + (d - 10) + (kind == "gap" ? " (drag " + (from + d - 10) / 2 + ")" : "") + ",");
            kind = next;
            from = d;
        }
        return row.ToString().TrimEnd(',');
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
