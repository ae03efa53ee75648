/*
 * Exercises CreditsUi on a scene from CreditsScene.Build, stepping frames to move its coroutines.
 * xUnit makes a new class instance per test, so each test gets a fresh scene. Dispose deactivates
 * that scene, which stops its coroutines in the shared static table, and resets the Photon host
 * flag and room. The helpers build scored leaderboards and read displayed roles back out of the
 * cast text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

// The engine stand-in and the singletons are static, as in one game process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CreditsTests : IDisposable
{
    private readonly CreditsScene _scene = CreditsScene.Build();

    public void Dispose()
    {
        _scene.Root.SetActive(false);
        PhotonNetwork.IsMasterClient = true;
        PhotonNetwork.CurrentRoom.CustomProperties.Clear();
    }

    private static List<LeaderboardEntry> Leaderboard(params string[] names)
    {
        // Scores fall by 100 from 1000 in list order: Ana 1000, Bo 900, Cy 800.
        return names.Select((name, i) => new LeaderboardEntry { name = name, score = 1000 - i * 100 }).ToList();
    }

    private string[] ShownRoles()
    {
        // Each cast member takes three lines, with the role first. Integer division drops a
        // trailing partial group, so nine or ten lines both give three roles.
        string[] lines = _scene.CastNames.text.Split('\n');
        return Enumerable.Range(0, lines.Length / 3).Select(i => lines[i * 3]).ToArray();
    }

    private string[] AllRoles()
    {
        var roles = (string[])typeof(CreditsUi).GetField("_roles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_scene.Credits);
        // Formats the private _roles the way the cast text shows them, so the two can be compared.
        return roles.Select(role => $"<size=80%>{role.ToUpper()}</size>").ToArray();
    }

    [Fact]
    public void CastListsEveryPlayerWithScoreUnderTheWinnerFirst()
    {
        _scene.Credits.DisplayCredits(Leaderboard("Ana", "Bo", "Cy"));

        string[] roles = ShownRoles();
        // The first-listed player is expected to be THE WINNER, and the other two must get two
        // different roles from _roles.
        Assert.Equal("<size=80%>THE WINNER</size>", roles[0]);
        Assert.Equal(2, roles.Skip(1).Distinct().Count());
        Assert.All(roles.Skip(1), role => Assert.Contains(role, AllRoles()));
        foreach (string player in new[] { "ANA - 1000", "BO - 900", "CY - 800" })
            Assert.Single(_scene.CastNames.text.Split('\n'), line => line == $"<size=100%>{player}</size>");
        // Three players put PostCast at -500 - 2 * 192 = -884.
        Assert.Equal(-500f - 2 * 192f, _scene.PostCast.anchoredPosition.y);

        _scene.Credits.Reset();
        _scene.Credits.DisplayCredits(Leaderboard());

        Assert.False(_scene.Cast.activeSelf);
        Assert.Equal(0f, _scene.PostCast.anchoredPosition.y);
    }

    [Fact]
    public void HostSharesTheCastThroughTheRoom()
    {
        _scene.Credits.DisplayCredits(Leaderboard("Ana", "Bo"));
        string hostCast = _scene.CastNames.text;
        Assert.True(PhotonNetwork.CurrentRoom.CustomProperties.ContainsKey("credits_ui_cast"));

        PhotonNetwork.IsMasterClient = false;
        _scene.Credits.Reset();
        // Reset on a non-host leaves the room property in place.
        Assert.True(PhotonNetwork.CurrentRoom.CustomProperties.ContainsKey("credits_ui_cast"));
        _scene.Credits.DisplayCredits(Leaderboard("Ana", "Bo"));
        // Matching text shows that the non-host took the host's pairs from the room rather than
        // building its own.
        Assert.Equal(hostCast, _scene.CastNames.text);

        PhotonNetwork.IsMasterClient = true;
        _scene.Credits.Reset();
        // Reset on the host is expected to remove the property.
        Assert.False(PhotonNetwork.CurrentRoom.CustomProperties.ContainsKey("credits_ui_cast"));
    }

    [Fact]
    public void AsManyPlayersAsRolesWithoutScoresGetEveryRoleOnce()
    {
        string[] allRoles = AllRoles();
        // The test uses one player per role, named P0, P1 and so on, with scores hidden. Sorted,
        // the shown roles must equal _roles, so no role repeats or is left out.
        _scene.Credits.DisplayCredits(Leaderboard(allRoles.Select((role, i) => "P" + i).ToArray()), displayScores: false);

        Assert.Equal(allRoles.OrderBy(role => role), ShownRoles().OrderBy(role => role));
    }

    [Fact]
    public void CreditsFadeInWithMusicAndScrollToTheirEnd()
    {
        _scene.Credits.DisplayCredits(Leaderboard("Ana", "Bo", "Cy"));
        CreditsScene.StepFrames(60);

        Assert.Equal(1f, _scene.PlaybackTarget.color.a);
        Assert.True(_scene.Music.isPlaying);
        Assert.Equal(1f, _scene.Music.volume);

        CreditsScene.StepFrames(600);
        // Exact equality means the scroll stops on its end instead of passing it; with three
        // players that end is 2384.
        Assert.Equal(-(_scene.Thanks.anchoredPosition.y + _scene.PostCast.anchoredPosition.y), _scene.Scroll.anchoredPosition.y);
    }

    [Fact]
    public void CountdownHoldsTheScrollAndNextGameUiWaitsFor900()
    {
        _scene.Credits.DisplayCredits(Leaderboard("Ana", "Bo", "Cy"));
        CreditsScene.StepFrames(30);

        _scene.Credits.UpdateCountdownText("5");
        float held = _scene.Scroll.anchoredPosition.y;
        CreditsScene.StepFrames(30);
        Assert.True(_scene.CountdownHolder.activeSelf);
        Assert.False(_scene.Scroll.gameObject.activeSelf);
        Assert.Equal(held, _scene.Scroll.anchoredPosition.y);

        // Whitespace-only text counts as no countdown.
        _scene.Credits.UpdateCountdownText("  ");
        Assert.False(_scene.CountdownHolder.activeSelf);
        Assert.True(_scene.Scroll.gameObject.activeSelf);
        // CanShowNextGameUi must stay false until the scroll reaches 900, and be true one frame
        // later.
        while (_scene.Scroll.anchoredPosition.y < 900)
        {
            Assert.False(_scene.Credits.CanShowNextGameUi());
            CreditsScene.StepFrames(1);
        }
        CreditsScene.StepFrames(1);
        Assert.True(_scene.Credits.CanShowNextGameUi());
    }

    [Fact]
    public void TransitionEndsTheCreditsAndCallsBackAfterTheAnimation()
    {
        _scene.Credits.DisplayCredits(Leaderboard("Ana"));
        CreditsScene.StepFrames(60);
        _scene.Credits.UpdateCountdownText("3");
        // The looping player on the credits object, kept to check later that a new one is made.
        VideoPlayer loopingPlayer = _scene.Credits.GetComponent<VideoPlayer>();
        int completions = 0;

        _scene.Credits.StartTransitionVideo(() => completions++);
        Assert.True(_scene.Credits.HasPlayedTransitionVideo());
        // This is null straight away because Object.Destroy in this engine takes effect
        // immediately.
        Assert.Null(_scene.Credits.GetComponent<VideoPlayer>());
        Assert.Equal(0f, _scene.CastNames.color.a);
        Assert.False(_scene.CountdownHolder.activeSelf);
        // 60 and 120 frames, 1 s and 2 s, fall either side of the animator's 1.5 s wait.
        CreditsScene.StepFrames(60);
        Assert.False(_scene.Music.isPlaying);
        Assert.Equal(0, completions);
        CreditsScene.StepFrames(60);
        Assert.Equal(1, completions);

        _scene.Credits.DisplayCredits(Leaderboard("Ana"));
        CreditsScene.StepFrames(60);
        Assert.NotSame(loopingPlayer, _scene.Credits.GetComponent<VideoPlayer>());
        Assert.Equal(1f, _scene.CastNames.color.a);
        Assert.Equal(1f, _scene.PlaybackTarget.color.a);
        Assert.True(_scene.Music.isPlaying);
    }

    [Fact]
    public void DeactivatingTheScreenTearsItDown()
    {
        _scene.Credits.DisplayCredits(Leaderboard("Ana"));
        CreditsScene.StepFrames(60);

        // Deactivation sends OnDisable; the screen is expected to stop its music, turn off
        // post-processing and remove its player.
        _scene.Credits.gameObject.SetActive(false);
        CreditsScene.StepFrames(60);

        Assert.False(_scene.Music.isPlaying);
        Assert.False(_scene.PostProcessingEffect.enabled);
        Assert.Null(_scene.Credits.GetComponent<VideoPlayer>());
    }
}
