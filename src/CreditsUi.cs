/*
 * Runs an end-of-game credits screen. DisplayCredits resets the per-run flags, prepares a looping
 * background video and builds the cast text. It then starts two coroutines: one fades the video
 * in, the other scrolls the credits up until the post-cast content is reached. A non-blank
 * countdown string swaps the scroll for the countdown and pauses scrolling. After the scroll
 * passes 900 units, CanShowNextGameUi turns true, and StartTransitionVideo hands off to the
 * transition animator. Disabling the object stops coroutines, fades the music and releases the
 * video players.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public partial class CreditsUi : MonoBehaviour
{
    /// <summary>
    /// Callback type stored by StartTransitionVideo and invoked from TransitionVideoPlayerComplete.
    /// </summary>
    public delegate void OnTransitionVideoComplete();

    /// <summary>
    /// Upward scroll rate in anchored units per second. DisplayCredits restores it from
    /// _originalScrollSpeed, so a runtime change lasts only for one showing.
    /// </summary>
    [SerializeField] private float _scrollSpeed = 400f;
    [SerializeField] private GameObject _uiHolder;
    [SerializeField] private RawImage _playbackTarget;
    [SerializeField] private RectTransform _creditsScroll;
    [SerializeField] private GameObject _nextGameCountdownHolder;
    [SerializeField] private TMP_Text _countdownText;
    [SerializeField] private GameObject _cast;
    [SerializeField] private TMP_Text _castNamesText;
    [SerializeField] private RectTransform _postCastRect;
    [SerializeField] private RectTransform _thanksForPlayingImageRect;
    [SerializeField] private CreditsTransitionAnimator _transitionAnimator;

    private bool _countingDown = false;
    /// <summary>
    /// Anchored y at which scrolling stops; ScrollCredits replaces this default before reading it.
    /// </summary>
    private float _endOfScroll = 5000f;
    /// <summary>
    /// Set true by FadeOnLoopingVideo once the scroll passes 900, and cleared by each
    /// DisplayCredits.
    /// </summary>
    private bool _canShowNextGameUi = false;
    private OnTransitionVideoComplete _onTransitionVideoComplete;
    /// <summary>
    /// Filled in Awake from the countdown holder's own TMP_Text and the countdown text, so both get
    /// their alpha set together.
    /// </summary>
    private Graphic[] _countingDownGraphics;
    private Graphic[] _creditsScrollGraphics;
    /// <summary>
    /// Created lazily by SetupLoopingVideoPlayer and kept between showings until disposed; both
    /// coroutines poll it, so it must exist before they start.
    /// </summary>
    private IVideoPlayerWrapper _loopingVideoPlayer = null;

    private bool _hasPlayedTransitionVideo = false;
    /// <summary>
    /// Cast entries rendered by SetupCast; Reset empties the list.
    /// </summary>
    private List<CreditsCast> _creditsCastNames = new List<CreditsCast>();

    /// <summary>
    /// Hides the UI, caches the scroll graphics for alpha changes, records the configured scroll
    /// speed, then initializes and hides the transition animator. Every serialized reference must
    /// be assigned.
    /// </summary>
    private void Awake()
    {
        _uiHolder.SetActive(false);

        _creditsScrollGraphics = _creditsScroll.GetComponentsInChildren<Graphic>();

        _countingDownGraphics = new Graphic[2];
        _countingDownGraphics[0] = _nextGameCountdownHolder.GetComponent<TMP_Text>();
        _countingDownGraphics[1] = _countdownText;

        _originalScrollSpeed = _scrollSpeed;
        _transitionAnimator.Init(this);
        _transitionAnimator.Hide();
    }
    
    /// <summary>
    /// Only the host clears the shared room property holding the cast; every client then empties
    /// its local cast list.
    /// </summary>
    public void Reset()
    {
        if(GameDataHelper.Instance.IsHost())
        {
            PunCallbackSingleton<LocalPlayWebGameManager>.Instance.SetRoomProperty("credits_ui_cast", null);
        }
        _creditsCastNames.Clear();
    }

    /// <summary>
    /// Stops the scroll and fade loops before DisposeVideoPlayers releases the player they poll.
    /// Exceptions from the music fade or the camera reset are caught, so disposal still runs.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        try
        {
            Singleton<CreditsMusic>.Instance.FadeOut(.5f);
            Singleton<WtdPostProcessingCamera>.Instance.Reset();
        }
        catch(Exception e){}
        DisposeVideoPlayers();
    }
    
    public void DisposeVideoPlayers()
    {
        DisposeLoopingVideoPlayer();
        DisposeTransitionVideoPlayer();
    }
    
    private void DisposeLoopingVideoPlayer()
    {
        if (_loopingVideoPlayer != null) {
            _loopingVideoPlayer.Dispose();
            _loopingVideoPlayer = null;
        }
    }
    
    /// <summary>
    /// The transition plays through the animator rather than a video player, so releasing it means
    /// hiding the animator.
    /// </summary>
    private void DisposeTransitionVideoPlayer()
    {
        _transitionAnimator.Hide();
    }

    private float _originalScrollSpeed;
    /// <summary>
    /// Starting past the end makes the first GenerateTitles call wrap to 0 and shuffle _roles
    /// before taking any title.
    /// </summary>
    private int _rolesIndex = 10000;
    /// <summary>
    /// Pool of cast titles handed out in order by GenerateTitles and reshuffled each time the index
    /// wraps.
    /// </summary>
    private string[] _roles = { 
        "Senescal",
        "Bruja de la tienda",
        "Queso duro",
        "Jabon antropomorfo",
        "Presidente de Gumbasia",
        "Tipo en primer plano",
        "Guitarrista de fideos",
        "Titiritero caiman",
        "El mejor vendedor de hojaldres de queso",
        "Vendedor de software",
        "Esposa clonada #1",
        "Duende de primavera",
        "Profesor de tecnologia",
        "Un amigo #1",
        "Cage como Travolta",
        "Travolta como Cage",
        "Bob ejecutivo",
        "Papa con bigote",
        "Victima de asesinato de plastilina",
        "Bestia invernal #1",
        "Bestia invernal #2",
        "Marisol",
        "Anselmo",
        "Tino",
        "Tecladista de \"sonidos de dragon\"",
        "Tony el cuervo come cuerpos",
        "Juanito Esqueleto",
        "Ayudante del Sr. Policia Samurai",
        "Policia Omega (Doble de accion)",
        "El otro policia de karate",
        "Extraterrestre estupido",
        "Hombre fingiendo ser Bela Lugosi",
        "Fabricante de munecas",
        "Policia olvidadizo #4",
        "Zombie rockabilly #2",
        "Voz del gato Tom",
        "Aguila.gif",
        "Policia de pasillo",
        "Tipo del inodoro",
        "Organista",
        "Amigo del organista #1",
        "Pie Grande suburbano",
        "Lampara diabolica",
        "Club Escoria MC",
        "Voz del bebe fantasma",
        "Victima estrangulada",
        "Rey champinon",
        "Ave piloto",
        "Hombre con traje de lobo",
        "Anciana demonio",
        "Sr. Genio",
        "Voz del rey Tirano",
        "Títere alimentador #1",
        "Basura",
        "Tipo Asahi",
        "Victima de la Coca Cola Light",
        "Pulpo bebe",
        "Vendedor de palomitas",
        "Sr. Noel",
        "Sra. Noel",
        "Jack Frost, el hombre de las nieves",
        "Feliz, el payaso computador",
        "Hombre de las estrellas",
        "Emperador del espacio de Brooklyn",
        "Rocio",
        "Paco T.",
        "Lalo",
        "El payaso Whizzo",
        "Conejito de helado",
        "Tornado de tiburones",
        "Hombre de las cavernas descongelado",
        "Cindy, la chica del pantano",
        "Bebe alce",
        "Campeon acuatico #2",
        "Gatito de lavabo",
        "La ardilla amarilla",
        "Sr. Bungle",
        "El monstruo de la basura",
        "Pavo casándose",
        "Sra. Hipopotamo",
        "Osvaldo Brinkley",
        "Rompedor de tazas de cafe",
        "Ganador de la rifa de carne",
        "Bombero Beto",
        "Mujer segura",
        "El tipo de Harlem",
        "El hombre que mide",
        "Duende de la limpieza",
        "El mapache bandido",
        "Jinete de bufalo",
        "Vendedor de pasto",
        "Gary el extraterrestre",
        "Capitan Van Dien",
        "La tortuga magica",
        "Silbato Willie",
        "Vendedor de kebab",
        "Hada",
        "Bozo",
        "Dama desalinada",
        "Gran gen",
        "Rubia grosera",
        "Tragafuegos",
        "Bailarín (sin acreditar)",
        "Cometortas",
        "Conductor de ambulancia",
        "Secretaria del Sr. Felipe",
        "Chef de Pamela",
        "Bebes jugando",
        "Tipo rudo con chaqueta roja (sin acreditar)",
        "Barbero genial",
        "Hasselhoff",
        "Asistente de Thornburg",
        "Chica en el aeropuerto",
        "Hombre que besa",
        "Rehen (sin acreditar)",
        "Motorista de puros",
        "Luis el guardia",
        "Asistente fornido",
        "Futuro hombre coda",
        "Jugador malisimo",
        "Jugador de frisbee (sin acreditar)",
        "Peludo",
        "Patron de cantina",
        "Varias voces (voz)",
        "Mixto",
        "DJ sin afeitar",
        "Paciente tembloroso",
        "Esposa en el auto",
        "Transeunte",
        "Hombre en la multitud (sin acreditar)"
    };

    /// <summary>
    /// One cast entry: the title shown above it and the name shown below.
    /// </summary>
    [Serializable]
    public class CreditsCast
    {
        public string role;
        public string name;
    }

    /// <summary>
    /// Resets all per-run state first, so it can be called again for a later game. displayScores is
    /// passed on to the cast setup.
    /// </summary>
    public void DisplayCredits(List<LeaderboardEntry> entries, float fadeBgTime = .3f, bool displayScores = true)
    {
        _scrollSpeed = _originalScrollSpeed;
        _hasPlayedTransitionVideo = false;
        _canShowNextGameUi = false;
        _countingDown = false;

        // The scroll starts at the top and invisible; ScrollCredits reveals it once the video is
        // prepared.
        _creditsScroll.anchoredPosition = Vector2.zero;
        _creditsScrollGraphics.SetAlpha(0f);
        
        // Empty text leaves countdown mode: the scroll is shown and the countdown holder hidden.
        UpdateCountdownText("");

        // White with zero alpha, so the fade-in shows the video untinted.
        _playbackTarget.color = Color.white;
        _playbackTarget.SetAlpha(0f);
        _uiHolder.SetActive(true);
        gameObject.SetActive(true);

        // Order matters. The player must exist before the coroutines poll IsPrepared, and the cast
        // must be laid out before ScrollCredits reads _postCastRect to compute the scroll end.
        SetupLoopingVideoPlayer();
        SetupCast(entries, displayScores);

        StartCoroutine(FadeOnLoopingVideo());
        StartCoroutine(ScrollCredits());
    }

    private void SetupCast(List<LeaderboardEntry> entries, bool displayScores)
    {
        GenerateCastCreditInfo(entries, displayScores, false);

        // With no cast, the post-cast content moves to the top and the cast block is hidden.
        if (_creditsCastNames == null || _creditsCastNames.Count == 0)
        {
            _postCastRect.anchoredPosition = Vector2.zero;
            _cast.SetActive(false);
            return;
        }

        // Each entry after the first adds 192 units. For example, 4 entries give 576, so the
        // post-cast rect goes to y -1076.
        float spaceOffset = (_creditsCastNames.Count - 1) * 192f;
            
        _postCastRect.SetYPosition(-500f - spaceOffset);
        _cast.SetActive(true);

        _castNamesText.text = "";

        // Each entry writes three lines of TMP rich text: the uppercased role at 80% size, the
        // uppercased name at full size, then a blank line.
        for (int i = 0; i < _creditsCastNames.Count; i++)
        {
            _castNamesText.text += $"<size=80%>{_creditsCastNames[i].role.ToUpper()}</size>\n";
            _castNamesText.text += $"<size=100%>{_creditsCastNames[i].name.ToUpper()}</size>\n";
            _castNamesText.text += $"\n";
        }
    }

    /// <summary>
    /// Returns titles for number entries. When displayingScores is true, the first title is "The
    /// Winner" and at least one title is returned. The rest continue through _roles from where the
    /// previous call stopped.
    /// </summary>
    private List<string> GenerateTitles(int number, bool displayingScores)
    {
        var list = new List<string>();

        if (displayingScores)
            list.Add("The Winner");

        while (list.Count < number)
        {
            _rolesIndex++;
            // On reaching the end of the pool, the index restarts at 0 and the pool is reshuffled,
            // so each pass uses a new order.
            if (_rolesIndex >= _roles.Length)
            {
                _rolesIndex = 0;
                _roles.Shuffle();
            }
            list.Add(_roles[_rolesIndex]);
        }
        return list;
    }

    /// <summary>
    /// Waits until the player is prepared, plays it, starts the music a frame later, and ramps the
    /// video alpha over 0.5 s. At 60 fps each frame adds about 0.033 alpha.
    /// </summary>
    private IEnumerator FadeOnLoopingVideo()
    {
        _playbackTarget.SetAlpha(0f);

        while (!_loopingVideoPlayer.IsPrepared()) {
            yield return null;
        }

        _loopingVideoPlayer.Play(_playbackTarget);

        yield return null;

        Singleton<CreditsMusic>.Instance.Play();

        float timer = 0f;
        float fadeTime = .5f;
        // The last step can push timer/fadeTime past 1; Lerp clamps the alpha at 1.
        while (timer <= fadeTime)
        {
            timer += Time.deltaTime;
            _playbackTarget.SetAlpha(Mathf.Lerp(0f, 1f, timer / fadeTime));
            yield return null;
        }

        // Polls the scroll each frame. If _endOfScroll is below 900, the scroll stops short, so
        // this wait never ends and the flag stays false.
        while (_creditsScroll.anchoredPosition.y < 900)
        {
            yield return null;
        }

        _canShowNextGameUi = true;
    }

    private IEnumerator ScrollCredits()
    {
        // The end is the negated sum of two anchored y values. For example, a thanks image at -300
        // and a post-cast rect at -1076 give an end of 1376.
        _endOfScroll = (_thanksForPlayingImageRect.anchoredPosition.y + _postCastRect.anchoredPosition.y) * -1f;

        Vector2 targetPosition = Vector2.zero;
        _creditsScroll.anchoredPosition = targetPosition;
        _creditsScrollGraphics.SetAlpha(0f);

        while (!_loopingVideoPlayer.IsPrepared()) {
            yield return null;
        }

        _creditsScrollGraphics.SetAlpha(1f);

        // Each frame advances by deltaTime * _scrollSpeed, about 6.7 units at 400 and 60 fps. In
        // countdown mode the loop holds its position without advancing.
        while (targetPosition.y <= _endOfScroll)
        {
            if (_countingDown)
                yield return null;
            else
            {
                targetPosition.y += Time.deltaTime * _scrollSpeed;
                // An overshoot is clamped to the end; the break skips the assignment below, so the
                // final position is applied after the loop.
                if (targetPosition.y > _endOfScroll)
                {
                    targetPosition.y = _endOfScroll;
                    break;
                }
                _creditsScroll.anchoredPosition = targetPosition;
                yield return null;
            }
        }

        _creditsScroll.anchoredPosition = targetPosition;
    }

    private void SetupTransitionVideoPlayer()
    {
    }
    
    /// <summary>
    /// Reuses an existing player. Prepare starts the loading that both coroutines wait on through
    /// IsPrepared.
    /// </summary>
    private void SetupLoopingVideoPlayer()
    {
        if (_loopingVideoPlayer != null) return;

        _loopingVideoPlayer = VideoPlayerHelper.SetupVideoPlayer(gameObject,
            "RT_Credits_Loop.mp4",
            "UiVideo",
            1920,
            1080,
            prewarm: true,
            VideoAspectRatio.FitInside);
        
        _loopingVideoPlayer.Prepare();
    }

    public bool CanShowNextGameUi()
    {
        return _canShowNextGameUi;
    }

    public void UpdateCountdownText(string text)
    {
        _countdownText.text = text;
        // Any text with a non-whitespace character enters countdown mode; null, empty or
        // whitespace leaves it.
        _countingDown = !string.IsNullOrWhiteSpace(text);
        _creditsScroll.gameObject.SetActive(!_countingDown);
        _nextGameCountdownHolder.SetActive(_countingDown);
        if (_countingDown)
        {
            _countingDownGraphics.SetAlpha(1f);
        }
    }

    /// <summary>
    /// Marks the transition as played until the next DisplayCredits, stores the callback and starts
    /// the hand-off coroutine.
    /// </summary>
    public void StartTransitionVideo(OnTransitionVideoComplete onComplete)
    {
        _hasPlayedTransitionVideo = true;
        _onTransitionVideoComplete = onComplete;
        SetupTransitionVideoPlayer();
        StartCoroutine(PlayTransitionVideoPlayer());
    }

    public bool HasPlayedTransitionVideo()
    {
        return _hasPlayedTransitionVideo;
    }

    /// <summary>
    /// Stops and releases the looping player, so a player must exist from an earlier
    /// DisplayCredits. Starts the animator, fades the music and hides the scroll and countdown.
    /// After two frames it releases the pause screen's video players.
    /// </summary>
    private IEnumerator PlayTransitionVideoPlayer()
    {
        Debug.Log("Credits - PlayTransitionVideo");
        _loopingVideoPlayer.Stop();
        DisposeLoopingVideoPlayer();

        _transitionAnimator.Play();
        
        Singleton<CreditsMusic>.Instance.FadeOut(.5f);
        _creditsScrollGraphics.SetAlpha(0f);
        _nextGameCountdownHolder.SetActive(false);

        for (int i = 0; i < 2; i++)
        {
            yield return null;
        }

        LocalPlayWebPauseGame.Instance.DisposeVideoPlayers();

        // Also ends ScrollCredits and FadeOnLoopingVideo, which would otherwise keep moving the
        // hidden credits.
        StopAllCoroutines();
    }

    /// <summary>
    /// The vp argument is ignored. Nothing happens if no callback has been stored yet.
    /// </summary>
    public void TransitionVideoPlayerComplete(IVideoPlayerWrapper vp = null)
    {
        Debug.Log("TransitionVideoComplete");
        _onTransitionVideoComplete?.Invoke();
    }
}
