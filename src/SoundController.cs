/*
 * Plays game music and sounds and stores their volumes. Start adds one AudioSource per sound clip
 * plus a looping music source playing the first music clip, then applies the saved volumes. The
 * volume setters save to PlayerPrefs and apply to the sources. PlaySound plays by index, and
 * SetMusic fades out, swaps the clip and fades back in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController self;

    public AudioClip[] musicClips;

    public AudioClip[] sounds;

    public List<AudioSource> soundSources;

    public AudioSource musicSource;

    public float musicVolume;

    public float soundVolume;

    public float MusicVolume
    {
        get
        {
            return musicVolume;
        }
        set
        {
            PlayerPrefs.SetFloat("Settings.MusicVolume", value);
            musicVolume = value;
            musicSource.volume = value;
        }
    }

    public float SoundVolume
    {
        get
        {
            return soundVolume;
        }
        set
        {
            PlayerPrefs.SetFloat("Settings.SoundVolume", value);
            soundVolume = value;
            soundSources.ForEach(x => x.volume = value);
        }

    }

    private void Awake()
    {
        self = this;
    }

    private void Start()
    {
        // With no sounds array, Start stops here and no music source is created either.
        if (sounds == null) return;
        foreach (AudioClip c in sounds)
        {
            soundSources.Add(gameObject.AddComponent<AudioSource>());
            // Source i holds clip i, so PlaySound indices match the sounds array.
            soundSources[soundSources.Count - 1].clip = c;
            soundSources[soundSources.Count - 1].playOnAwake = false;
        }
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.clip = musicClips[0];
        musicSource.playOnAwake = true;
        musicSource.loop = true;
        musicSource.Play();
        // Going through the setters writes the loaded values back to PlayerPrefs and onto the
        // sources, defaulting to full volume.
        MusicVolume = PlayerPrefs.GetFloat("Settings.MusicVolume", 1f);
        SoundVolume = PlayerPrefs.GetFloat("Settings.SoundVolume", 1f);
    }

    public void PlaySound(int i)
    {
        // Indices at or past the number of sounds are ignored.
        if (i < sounds.Length)
            soundSources[i].Play();
    }

    public void SetMusic(int i)
    {
        StartCoroutine(musicChanger(i));
    }

    private IEnumerator musicChanger(int clip)
    {
        // Only the source fades, so PlayerPrefs keep the player's MusicVolume.
        while (musicSource.volume > 0.0f)
        {
            yield return new WaitForSeconds(0.1f);
            // At 0.01 every 0.1 s, a fade from full volume 1 to silence takes about ten seconds,
            // and the fade-in takes as long.
            musicSource.volume -= 0.01f;
        }
        musicSource.clip = musicClips[clip];
        musicSource.Play();
        while (musicSource.volume < MusicVolume)
        {
            yield return new WaitForSeconds(0.1f);
            musicSource.volume += 0.01f;
        }
        // Snaps to MusicVolume after the float steps overshoot.
        musicSource.volume = MusicVolume;
    }
}
