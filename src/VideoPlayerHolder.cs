/// <summary>
/// Awake publishes Instance; the film-grain test finds its VideoPlayer on this object.
/// </summary>
public class VideoPlayerHolder : Singleton<VideoPlayerHolder>
{
    private void Awake()
    {
        instance = this;
    }
}
