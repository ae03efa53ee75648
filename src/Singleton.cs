using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    // Each subclass sets this in its own Awake.
    protected static T instance;

    public static T Instance
    {
        get { return instance; }
    }
}
