/*
 * Plays named clips through a caller's AudioSource, scaling each entry's 0–100 volume by a 0–100
 * global volume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioMixerBehaviour : MonoBehaviour
{

    public float globalVolume;

    [Header("Clips")]
    public List<MusicEntry> entries;

    [Serializable]
    public record MusicEntry
    {
        public string name;
        [Range(0f, 100f)]
        public float volume;
        public AudioClip audioClip;
    }

    MusicEntry GetEntryByName(string clipName)
    {
        // The first entry with a matching name wins; an unknown name yields null, and PlaySound
        // then plays nothing.
        return entries.Find((entry) => entry.name == clipName);
    }

    public void PlaySound(string clipName, AudioSource source)
    {
        var entry = GetEntryByName(clipName);
        if (entry == null)
        {
            return;
        }
        var effectiveVolume = entry.volume / 100;

        // Both percentages multiply, so an entry at 50 and a global volume of 80 give 0.5 × 0.8 =
        // 0.4. The value is set on the source itself, so later sounds on that source keep it.
        source.volume = effectiveVolume * (globalVolume/100);
        source.PlayOneShot(entry.audioClip);
    }
}
