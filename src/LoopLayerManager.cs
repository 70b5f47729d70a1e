using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layered music: the layers play together, looping, and the combo level chooses how many are heard. A dark zone
/// has its own layer instead.
/// </summary>
public class LoopLayerManager : MonoBehaviour
{
    [SerializeField]
    private List<AudioSource> musicLayers;
    [SerializeField]
    private AudioSource darkZoneLayer;

    private int currentMusicLayer;
    private bool inDarkZone;

    /// <summary>
    /// Layers up to this index are heard.
    /// </summary>
    public int CurrentMusicLayer
    {
        get { return currentMusicLayer; }
        set
        {
            currentMusicLayer = value;
            UpdateVolumes();
        }
    }

    void Start()
    {
        // Every layer runs from the start, so a layer coming in stays in time with the others.
        foreach (AudioSource layer in musicLayers)
        {
            layer.loop = true;
            layer.Play();
        }
        darkZoneLayer.loop = true;
        darkZoneLayer.Play();
        UpdateVolumes();
    }

    public void changeMusicPitch(float pitch)
    {
        foreach (AudioSource layer in musicLayers)
            layer.pitch = pitch;
        darkZoneLayer.pitch = pitch;
    }

    public void EnterDarkZone()
    {
        inDarkZone = true;
        UpdateVolumes();
    }

    public void QuitDarkZone()
    {
        inDarkZone = false;
        UpdateVolumes();
    }

    private void UpdateVolumes()
    {
        for (int i = 0; i < musicLayers.Count; i++)
            musicLayers[i].volume = !inDarkZone && i <= currentMusicLayer ? 1f : 0f;
        darkZoneLayer.volume = inDarkZone ? 1f : 0f;
    }
}
