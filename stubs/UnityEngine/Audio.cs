// Stand-in for UnityEngine's audio (AudioClip, AudioSource): nothing sounds; Play prints one "[audio]" line.
namespace UnityEngine;

public sealed class AudioClip : Object
{
    public float length { get; private set; }
    AudioClip() { }
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1f, pitch = 1f;
    public bool loop;
    bool playing;
    double startedAt;
    float Elapsed => (float)(Engine.unscaledTime - startedAt);

    // Playing until clip.length unscaled seconds have passed (forever while loop).
    public bool isPlaying => playing && clip != null && (loop || Elapsed < clip.length);
    public void Play()
    {
        Debug.Log("[audio] " + (clip != null ? clip.name : gameObject.name));
        playing = clip != null;
        startedAt = Engine.unscaledTime;
    }
}
