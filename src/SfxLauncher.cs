using UnityEngine;

/// <summary>
/// Plays the sound of a pooled sound object, which goes back to the audio pool once the sound is over.
/// </summary>
public class SfxLauncher : MonoBehaviour
{
    private AudioSource _audioSource;
    private bool _playing;

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public void Play()
    {
        _audioSource.Play();
        _playing = true;
    }

    void Update()
    {
        if (_playing && !_audioSource.isPlaying)
        {
            _playing = false;
            PoolManager.Instance.AudioPool.PoolObject(gameObject);
        }
    }
}
