/*
 * Awake publishes Instance. DisposeVideoPlayers disposes any held wrapper and clears it, so a
 * second call does nothing.
 */
using UnityEngine;

public class LocalPlayWebPauseGame : MonoBehaviour
{
    public static LocalPlayWebPauseGame Instance;

    private IVideoPlayerWrapper _videoPlayer;

    private void Awake()
    {
        Instance = this;
    }

    public void DisposeVideoPlayers()
    {
        if (_videoPlayer != null) {
            _videoPlayer.Dispose();
            _videoPlayer = null;
        }
    }
}
