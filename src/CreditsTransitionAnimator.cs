/*
 * Shows the transition object and, after _animationLength seconds of frame time, reports
 * completion to the CreditsUi given to Init, which must be called before Play.
 */
using System.Collections;
using UnityEngine;

public class CreditsTransitionAnimator : MonoBehaviour
{
    [SerializeField] private float _animationLength = 1.5f;

    private CreditsUi _creditsUi;

    public void Init(CreditsUi creditsUi)
    {
        _creditsUi = creditsUi;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Play()
    {
        gameObject.SetActive(true);
        StartCoroutine(WaitForAnimation());
    }

    private IEnumerator WaitForAnimation()
    {
        float timer = 0f;
        while (timer < _animationLength)
        {
            yield return null;
            // Time is added after each yield, so at 1/60 s the report comes about 90 frames after
            // Play.
            timer += Time.deltaTime;
        }
        _creditsUi.TransitionVideoPlayerComplete();
    }
}
