using Photon.Pun;

public class PunCallbackSingleton<T> : MonoBehaviourPunCallbacks where T : MonoBehaviourPunCallbacks
{
    // Each subclass sets this in its own Awake.
    protected static T instance;

    public static T Instance
    {
        get { return instance; }
    }
}
