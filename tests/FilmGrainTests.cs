/*
 * Checks the film-grain overlay and background singletons on a fresh scene per test.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class FilmGrainTests : IDisposable
{
    private readonly CreditsScene _scene = CreditsScene.Build();

    public void Dispose()
    {
        _scene.Root.SetActive(false);
    }

    [Fact]
    public void OverlayPlaysOneGrainPlayerUntilHidden()
    {
        FilmGrainAnimation grain = FilmGrainAnimation.Instance;
        // includeInactive is needed because the target starts hidden.
        RawImage target = grain.GetComponentInChildren<RawImage>(true);
        // The overlay object is expected to have left the built tree.
        Assert.Null(grain.transform.parent);
        Assert.False(target.gameObject.activeInHierarchy);

        grain.PrepareVideoPlayer();
        // A second call must not add another player; exactly one is expected under
        // VideoPlayerHolder.
        grain.PrepareVideoPlayer();
        VideoPlayer player = Assert.Single(VideoPlayerHolder.Instance.GetComponentsInChildren<VideoPlayer>());
        Assert.Equal("film-grain.mp4", player.url);
        Assert.True(player.isPlaying);
        Assert.Same(player.targetTexture, target.texture);
        grain.Show();
        Assert.True(target.gameObject.activeInHierarchy);

        grain.Hide();
        Assert.False(target.gameObject.activeInHierarchy);
        Assert.Null(VideoPlayerHolder.Instance.GetComponent<VideoPlayer>());

        var copy = new GameObject();
        copy.AddComponent<FilmGrainAnimation>();
        // The new object is active and unparented, so Awake runs during AddComponent. The
        // duplicate is expected to destroy its object, which the Object-to-bool conversion reports
        // as false.
        Assert.False(copy);
        Assert.Same(grain, FilmGrainAnimation.Instance);
    }

    [Fact]
    public void BackgroundCameraIsOnAndSwitches()
    {
        FilmGrainBgVideo background = FilmGrainBgVideo.Instance;
        Camera camera = background.GetComponent<Camera>();
        Assert.True(camera.enabled);
        background.TurnOff();
        Assert.False(camera.enabled);
        background.TurnOn();
        Assert.True(camera.enabled);

        var copy = new GameObject();
        copy.AddComponent<FilmGrainBgVideo>();
        // The same duplicate rule applies to the background camera.
        Assert.False(copy);
        Assert.Same(background, FilmGrainBgVideo.Instance);
    }
}
