/*
 * Keeps one persistent instance that switches a background camera on or off; it turns the camera
 * on when first created, and duplicates destroy themselves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class FilmGrainBgVideo : Singleton<FilmGrainBgVideo>
{
    [SerializeField] private Camera _camera;
    private void Awake()
    {
        if ( instance != null && instance != this )
        {
            Destroy( gameObject );
            return;
        }

        instance = this;
        DontDestroyOnLoad( gameObject );
        TurnOn();
    }

    public void TurnOn()
    {
        _camera.enabled = true;
    }
    public void TurnOff()
    {
        _camera.enabled = false;
    }
}
