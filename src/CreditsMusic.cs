/*
 * Plays the credits music at full volume and fades it out over a given time with a coroutine, then
 * stops it.
 */
using System.Collections;
using UnityEngine;

public class CreditsMusic : Singleton<CreditsMusic>
{
    [SerializeField] private AudioSource _audioSource;

    private void Awake()
    {
        instance = this;
    }

    public void Play()
    {
        // A fade still running from the last credits would stop the music again.
        StopAllCoroutines();
        _audioSource.volume = 1f;
        _audioSource.Play();
    }

    public void FadeOut(float seconds)
    {
        StartCoroutine(FadeOutMusic(seconds));
    }

    private IEnumerator FadeOutMusic(float seconds)
    {
        float startVolume = _audioSource.volume;
        float timer = 0f;
        while (timer < seconds)
        {
            timer += Time.deltaTime;
            // The fade is linear: from volume 1 over 2 s, 60 frames of 1/60 s leave it at 0.5.
            // With zero or negative seconds the loop is skipped and the music stops at once.
            _audioSource.volume = Mathf.Lerp(startVolume, 0f, timer / seconds);
            yield return null;
        }
        _audioSource.Stop();
    }
}
