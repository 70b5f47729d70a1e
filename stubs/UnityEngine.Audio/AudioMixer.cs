// Stand-in for UnityEngine.Audio.AudioMixer: an empty asset type.
namespace UnityEngine.Audio;

public class AudioMixer : Object { }
