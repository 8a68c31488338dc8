/*
 * Plays music through one source and sound effects through a pool of sources, reached through the
 * static data instance set in Awake. Start shuffles the track list, starts the music and loads the
 * saved volumes from IO.data into the sources and sliders. Update moves on whenever a track ends,
 * unless a game exists and is not playing. Effects go through PlaySound, which uses the first idle
 * pool source.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundController : MonoBehaviour
{
    // Owners
    public AudioSource musicSource;
    public AudioSource[] soundSources;

    // Tracks
    public AudioClip UIButton;
    public AudioClip[] arrowShots;
    public AudioClip arrowHitTarget, arrowHitGround, arrowHitPole;
    public AudioClip bowString, hitTarget, hitBullsEye, bonusOpen, newRecord, gameOver, applausesound, wonapplause;
    public AudioClip error_sound;
    public AudioClip reward_sound;
    public AudioClip[] tracks;

    int track_id;

    public static SoundController data;

    bool playedNR;

    public Slider musicVolumeSlider, soundVolumeSlider;

    void Awake()
    {
        data = this;
    }
    
    void Start()
    {
        ShuffleTracks();
        PlayNextTrack();

        // The sliders show the saved volumes.
        musicSource.volume = musicVolumeSlider.value = IO.data.music_volume;
        soundVolumeSlider.value = IO.data.sound_volume;

        SetSoundVolume(IO.data.sound_volume);
    }

    void Update()
    {
        if (!musicSource.isPlaying)
        {
            // With no GameController the music keeps advancing; while an existing game is not
            // playing, it stops after the current track.
            if (GameController.data == null || GameController.data.isPlaying)
            {
                PlayNextTrack();
            }
        }
    }

    public void SetMusicVolume(float newVolume)
    {
        // The volume is stored in IO.data too, because PlayNextTrack applies that value to each
        // new track.
        musicSource.volume = IO.data.music_volume = newVolume;
    }

    public void SetSoundVolume(float newVolume)
    {
        foreach (AudioSource source in soundSources)
        {
            source.volume = newVolume;
        }
        IO.data.sound_volume = newVolume;
    }

    void ShuffleTracks()
    {
        // Each slot swaps with a random slot at or after it, and the int Random.Range excludes its
        // upper bound.
        for (int i = 0; i < tracks.Length; i++) 
        {
            AudioClip temp = tracks[i];
            int randomIndex = Random.Range(i, tracks.Length);
            tracks[i] = tracks[randomIndex];
            tracks[randomIndex] = temp;
        }
    }
    public void PlayUIButton()
    {
        PlaySound(UIButton);
    }

    public void PlayNextTrack()
    {
        // track_id is raised before use, so with two or more tracks the first one played is index
        // 1; after the last index it wraps to 0.
        track_id++;

        if (track_id == tracks.Length)
        {
            track_id = 0;
        }

        musicSource.clip = tracks[track_id];
        musicSource.Play();
           musicSource.volume = IO.data.music_volume;
    }

    public void PlayArrowShot()
    {
        PlaySound(arrowShots[Random.Range(0, arrowShots.Length)]);
    }
    public void PlayArrowHitTarget()
    {
        PlaySound(arrowHitTarget);
    }
    public void PlayArrowHitPole()
    {
        PlaySound(arrowHitPole);
    }
    public void PlayArrowHitGround()
    {
        PlaySound(arrowHitGround);
    }

    public void PlayHitTarget()
    {
        PlaySound(hitTarget);
    }
    public void PlayHitBullsEye()
    {
        PlaySound(hitBullsEye);
    }
    public void PlayBonusOpen()
    {
        PlaySound(bonusOpen);
    }
    public void PlayNewRecord()
    {
        PlaySound(newRecord);
    }
    public void PlayGameOver()
    {
        PlaySound(gameOver);
    }
     public void PlayApplauseSound()
    {
        PlaySound(applausesound);
    }
     public void PlayWonApplauseSound()
    {
        PlaySound(wonapplause);
    }
     public void PlayErrorSound() {
        PlaySound(error_sound);
    }
     public void PlayRewardSound() {
        PlaySound(reward_sound);
    }

    public void PlaySound(AudioClip clip)
    {
        for (int i = 0; i < soundSources.Length; i++)
        {
            // When every source is busy the clip is dropped.
            if (!soundSources[i].isPlaying)
            {
                soundSources[i].PlayOneShot(clip);
                break;
            }
        }
    }
}
