/*
 * Keeps one persistent film-grain overlay: the first instance moves to the scene root and survives
 * scene loads, and later instances destroy themselves. PrepareVideoPlayer creates the grain video
 * on a shared holder and plays it once preparation completes. Show and Hide toggle the canvas;
 * Hide also releases the player, so showing the grain again needs another PrepareVideoPlayer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class FilmGrainAnimation : MonoBehaviour
{
    [SerializeField] private RawImage _videoPlaybackTarget;

    public static FilmGrainAnimation Instance;
    private Canvas _canvas;
    private IVideoPlayerWrapper _videoPlayer;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        // Moved to the root because DontDestroyOnLoad applies only to root objects.
        gameObject.transform.SetParent(null);
        DontDestroyOnLoad(gameObject);
        _canvas = GetComponentInChildren<Canvas>(true);
        Hide();
    }

    public void PrepareVideoPlayer()
    {
        if(_videoPlayer != null)
            return;
        
        _videoPlayer = VideoPlayerHelper.SetupVideoPlayer(VideoPlayerHolder.Instance.gameObject,
            "film-grain.mp4",
            "UiVideo",
            1920,
            1080,
            prewarm: true,
            VideoAspectRatio.FitOutside);
        _videoPlayer.Prepare(PrepareComplete);
    }

    private void DisposeVideoPlayer()
    {
        if (_videoPlayer != null) {
            _videoPlayer.Dispose();
            _videoPlayer = null;
        }
    }

    private void PrepareComplete(IVideoPlayerWrapper vp = null)
    {
        _videoPlayer.Play(_videoPlaybackTarget);
    }

    public void Hide()
    {
        _canvas.gameObject.SetActive(false);
        DisposeVideoPlayer();
    }

    public void Show()
    {
        _canvas.gameObject.SetActive(true);
    }
}
