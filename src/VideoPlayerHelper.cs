/*
 * Adds a looping VideoPlayer to a holder object, renders it into a new named RenderTexture,
 * optionally prepares it early, and hands it out behind IVideoPlayerWrapper. The wrapper binds
 * that texture to a RawImage when playing and removes the component on Dispose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class VideoPlayerHelper
{
    public static IVideoPlayerWrapper SetupVideoPlayer(GameObject holder, string fileName, string name, int width, int height, bool prewarm, VideoAspectRatio aspectRatio)
    {
        VideoPlayer videoPlayer = holder.AddComponent<VideoPlayer>();
        videoPlayer.url = fileName;
        videoPlayer.isLooping = true;
        videoPlayer.aspectRatio = aspectRatio;
        // Depth 0 creates the texture without a depth buffer.
        videoPlayer.targetTexture = new RenderTexture(width, height, 0) { name = name };
        if (prewarm)
            videoPlayer.Prepare();
        return new VideoPlayerWrapper(videoPlayer);
    }

    private class VideoPlayerWrapper : IVideoPlayerWrapper
    {
        private readonly VideoPlayer _videoPlayer;

        public VideoPlayerWrapper(VideoPlayer videoPlayer)
        {
            _videoPlayer = videoPlayer;
        }

        public void Prepare(Action<IVideoPlayerWrapper> onPrepared = null)
        {
            // A prewarmed player may be prepared already, and reports it at once.
            if (_videoPlayer.isPrepared)
            {
                onPrepared?.Invoke(this);
                return;
            }
            // Without a callback this only starts preparing. Each call that passes a callback adds
            // another handler to prepareCompleted.
            if (onPrepared != null)
                _videoPlayer.prepareCompleted += source => onPrepared(this);
            _videoPlayer.Prepare();
        }

        public bool IsPrepared()
        {
            return _videoPlayer.isPrepared;
        }

        public void Play(RawImage target)
        {
            target.texture = _videoPlayer.targetTexture;
            _videoPlayer.Play();
        }

        public void Stop()
        {
            _videoPlayer.Stop();
        }

        public void Dispose()
        {
            _videoPlayer.Stop();
            // This destroys only the VideoPlayer component; the holder object and the
            // RenderTexture remain.
            UnityEngine.Object.Destroy(_videoPlayer);
        }
    }
}
