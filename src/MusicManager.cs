/*
 * Sets up this object's audio in Awake: the first AudioSource becomes _audio, and each later one
 * overwrites bgmAudio, so the last wins. Background music stays off when the "music" preference is
 * 0 or was never saved. Every AudioClip under Resources/Music is loaded into clipsDict keyed by
 * its name.
 */
using System.Collections.Generic;
using UnityEngine;
public class MusicManager : MonoBehaviour
{
    public Dictionary<string, AudioClip> clipsDict = new Dictionary<string, AudioClip>();
    public AudioSource _audio;

    public AudioSource bgmAudio;

    void Awake()
    {
        int tmp = 0;
        foreach (var item in GetComponents<AudioSource>())
        {
            if (tmp == 0)
                _audio = item;
            else
                bgmAudio = item;
            tmp++;
        }
        if (PlayerPrefs.GetInt("music") == 0)
        {
            bgmAudio.enabled = false;
        }
        else
        {
            bgmAudio.enabled = true;
        }
        var clips = Resources.LoadAll("Music", typeof(AudioClip));
        foreach (var item in clips)
        {
            // Dictionary.Add throws ArgumentException if two clips share a name.
            clipsDict.Add(item.name, item as AudioClip);
        }
    }
}
