/*
 * Plays clips by name, each through its own AudioSource routed to MixerGroup. Awake builds a
 * static dictionary keyed by clip name so the static Play works from anywhere. Play does nothing
 * before Awake, for an unknown name, or while muted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundFX : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] SoundClips;

    public AudioMixerGroup MixerGroup;

    private static Dictionary<string, AudioSource> sources;

    /// <summary>
    /// Static, so one mute flag is shared by every instance and by Play.
    /// </summary>
    private static bool muted;

    public bool Muted {
        get => muted;
        set {
            muted = value;
        }
    }

    private void Awake()
    {
        sources = new Dictionary<string, AudioSource>();
        foreach (var clip in SoundClips)
        {
            var source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.outputAudioMixerGroup = MixerGroup;
            // Clip names must be unique, because Dictionary.Add throws on a duplicate key.
            sources.Add(clip.name, source);
        }
    }

    public static void Play(string name)
    {
        if (muted) return;
        
        if (sources is not null && sources.ContainsKey(name))
        {
            sources[name].Play();
        }
    }
}
