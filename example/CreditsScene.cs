/*
 * Builds the credits screen as a GameObject tree in code and plays it frame by frame. Build
 * creates every object under an inactive root, adds components, and writes their private
 * serialized fields by reflection with Fill. Only then does it activate the root, so each Awake
 * and OnEnable sees filled fields. StepFrames advances coroutines by one 1/60 s frame per call.
 * Main turns command-line arguments into a leaderboard, scrolls the credits to their end, prints
 * the screen's state, and runs the transition to the next game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Builds what the credits scene holds, as the engine loads it, and plays it frame by frame.
public class CreditsScene
{
    public GameObject Root;
    public CreditsUi Credits;
    public RawImage PlaybackTarget;
    public RectTransform Scroll;
    public GameObject Cast;
    public TMP_Text CastNames;
    public RectTransform PostCast;
    public RectTransform Thanks;
    public GameObject CountdownHolder;
    public AudioSource Music;
    public Behaviour PostProcessingEffect;

    public static CreditsScene Build()
    {
        var scene = new CreditsScene { Root = new GameObject("CreditsScene") };
        // The root stays inactive while the tree is built, because Add and AddComponent under an
        // inactive parent defer Awake. Without that, Awake would run before Fill sets the fields
        // it reads.
        scene.Root.SetActive(false);

        GameObject credits = Add("CreditsUi", scene.Root);
        scene.Credits = credits.AddComponent<CreditsUi>();
        GameObject uiHolder = Add("UiHolder", credits);
        scene.PlaybackTarget = Add("PlaybackTarget", uiHolder).AddComponent<RawImage>();
        scene.Scroll = (RectTransform)Add("CreditsScroll", credits).transform;
        scene.Cast = Add("Cast", scene.Scroll.gameObject);
        scene.CastNames = Add("CastNames", scene.Cast).AddComponent<TMP_Text>();
        scene.PostCast = (RectTransform)Add("PostCast", scene.Scroll.gameObject).transform;
        GameObject thanks = Add("ThanksForPlaying", scene.PostCast.gameObject);
        thanks.AddComponent<RawImage>();
        scene.Thanks = (RectTransform)thanks.transform;
        // The thanks image sits 1500 below PostCast, and Main takes the scroll's end from these
        // two offsets.
        scene.Thanks.anchoredPosition = new Vector2(0f, -1500f);
        scene.CountdownHolder = Add("NextGameCountdown", credits);
        scene.CountdownHolder.AddComponent<TMP_Text>();
        TMP_Text countdownText = Add("CountdownText", scene.CountdownHolder).AddComponent<TMP_Text>();
        CreditsTransitionAnimator animator = Add("TransitionAnimator", credits).AddComponent<CreditsTransitionAnimator>();
        Fill(scene.Credits, "_uiHolder", uiHolder, "_playbackTarget", scene.PlaybackTarget, "_creditsScroll", scene.Scroll,
            "_nextGameCountdownHolder", scene.CountdownHolder, "_countdownText", countdownText, "_cast", scene.Cast,
            "_castNamesText", scene.CastNames, "_postCastRect", scene.PostCast, "_thanksForPlayingImageRect", scene.Thanks,
            "_transitionAnimator", animator);

        GameObject music = Add("CreditsMusic", scene.Root);
        scene.Music = music.AddComponent<AudioSource>();
        Fill(music.AddComponent<CreditsMusic>(), "_audioSource", scene.Music);
        GameObject postProcessing = Add("PostProcessingCamera", scene.Root);
        // A plain Behaviour serves as the effect. The teardown test reads its enabled flag, which
        // WtdPostProcessingCamera.Reset clears.
        scene.PostProcessingEffect = postProcessing.AddComponent<Behaviour>();
        Fill(postProcessing.AddComponent<WtdPostProcessingCamera>(), "_postProcessingEffect", scene.PostProcessingEffect);
        // These objects get no fields; their Awake publishes each singleton's Instance when the
        // root turns active.
        Add("GameManager", scene.Root).AddComponent<LocalPlayWebGameManager>();
        Add("PauseGame", scene.Root).AddComponent<LocalPlayWebPauseGame>();
        Add("VideoPlayerHolder", scene.Root).AddComponent<VideoPlayerHolder>();

        GameObject filmGrain = Add("FilmGrain", scene.Root);
        GameObject grainCanvas = Add("FilmGrainCanvas", filmGrain);
        grainCanvas.AddComponent<Canvas>();
        RawImage grainImage = Add("FilmGrainImage", grainCanvas).AddComponent<RawImage>();
        Fill(filmGrain.AddComponent<FilmGrainAnimation>(), "_videoPlaybackTarget", grainImage);
        GameObject filmGrainBg = Add("FilmGrainBg", scene.Root);
        Fill(filmGrainBg.AddComponent<FilmGrainBgVideo>(), "_camera", filmGrainBg.AddComponent<Camera>());

        scene.Root.SetActive(true);
        return scene;
    }

    /// <summary>
    /// Each step is one frame of 1/60 s, so 60 steps advance frame time by about one second.
    /// </summary>
    public static void StepFrames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Step(1f / 60f);
    }

    private static GameObject Add(string name, GameObject parent)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent.transform);
        return gameObject;
    }

    // Sets [SerializeField] fields by name, as scene loading does.
    private static void Fill(object target, params object[] namesAndValues)
    {
        // Arguments alternate name, then value. GetField uses non-public instance binding on the
        // target's runtime type, so private fields of a base class are not found. A wrong name
        // makes GetField return null and SetValue throw, and an odd count fails with an index out
        // of range on the last name.
        for (int i = 0; i < namesAndValues.Length; i += 2)
            target.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, namesAndValues[i + 1]);
    }

    // Arguments are the leaderboard, as NAME:SCORE.
    public static void Main(string[] args)
    {
        // Each argument is split on colons, so "Ana:1000" gives Ana with 1000 and any text after a
        // second colon is ignored. A missing or non-numeric score makes Main throw before anything
        // is built.
        List<LeaderboardEntry> entries = args.Select(arg => arg.Split(':'))
            .Select(parts => new LeaderboardEntry { name = parts[0], score = int.Parse(parts[1]) }).ToList();
        CreditsScene scene = Build();
        scene.Credits.DisplayCredits(entries);

        // With three players the tests expect PostCast at -884, so the end is -(-1500 + -884) =
        // 2384.
        float endOfScroll = -(scene.Thanks.anchoredPosition.y + scene.PostCast.anchoredPosition.y);
        // The loop stops once the scroll reaches that end, or after 3600 frames, which is one
        // minute of frame time.
        for (int frame = 0; frame < 60 * 60 && scene.Scroll.anchoredPosition.y < endOfScroll; frame++)
            StepFrames(1);

        Console.WriteLine($"Cast shown: {scene.Cast.activeInHierarchy}");
        Console.WriteLine(scene.CastNames.text);
        Console.WriteLine($"Playback alpha: {scene.PlaybackTarget.color.a}");
        Console.WriteLine($"Music playing: {scene.Music.isPlaying}");
        Console.WriteLine($"Scroll: {scene.Scroll.anchoredPosition.y} of {endOfScroll}");
        Console.WriteLine($"Next game UI may show: {scene.Credits.CanShowNextGameUi()}");

        // The 120 frames that follow cover 2 s, longer than the transition animator's 1.5 s wait;
        // the tests see the callback run within that time.
        scene.Credits.StartTransitionVideo(() => Console.WriteLine("Transition to the next game complete"));
        StepFrames(120);
    }
}
