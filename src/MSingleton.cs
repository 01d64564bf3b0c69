using UnityEngine;

/// <summary>
/// A script the scene holds once. Instance is set in Awake; the scripts call base.Awake () from theirs.
/// </summary>
public class MSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    public static T Instance
    {
        get
        {
            return instance;
        }
    }

    protected void Awake()
    {
        instance = this as T;
    }
}
