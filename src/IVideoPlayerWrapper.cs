/*
 * Prepares, plays into a RawImage, stops and disposes a video player.
 */
using System;
using UnityEngine.UI;

public interface IVideoPlayerWrapper
{
    void Prepare(Action<IVideoPlayerWrapper> onPrepared = null);
    bool IsPrepared();
    void Play(RawImage target);
    void Stop();
    void Dispose();
}
