/*
 * Awake publishes Instance; Reset switches the serialized post-processing Behaviour off.
 */
using UnityEngine;

public class WtdPostProcessingCamera : Singleton<WtdPostProcessingCamera>
{
    [SerializeField] private Behaviour _postProcessingEffect;

    private void Awake()
    {
        instance = this;
    }

    public void Reset()
    {
        _postProcessingEffect.enabled = false;
    }
}
