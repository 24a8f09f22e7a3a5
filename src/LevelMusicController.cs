/*
 * Each sound method checks the sounds setting at the moment it plays, so a changed setting applies
 * to the next sound. Background music checks the music setting only in InitMusic;
 * PlayBackgroundMusic and StopBackgroundMusic play or stop without checking it.
 */
using UnityEngine;

/// <summary>
/// Plays a level's background music and sounds, each only while its setting is on.
/// </summary>
public class LevelMusicController : MonoBehaviour
{
    public enum LevelSounds
    {
        LowFuel,
        Star1,
        Star2,
        Star3
    }

    public AudioSource backgroundMusic;
    public AudioSource clickSound;
    public AudioSource lowFuelSound;
    public AudioSource star1Sound;
    public AudioSource star2Sound;
    public AudioSource star3Sound;

    /// <summary>
    /// Called by LevelUIController once the level is set up.
    /// </summary>
    public void InitMusic()
    {
        if (GameData.IsMusicEnabled())
        {
            PlayBackgroundMusic();
        }
    }

    public void PlayBackgroundMusic()
    {
        // Not gated by the music setting, so a caller turning music on checks that itself.
        backgroundMusic.Play();
    }

    public void StopBackgroundMusic()
    {
        backgroundMusic.Stop();
    }

    public void PlayClickSound()
    {
        if (GameData.IsSoundsEnabled())
        {
            clickSound.Play();
        }
    }

    public void PlaySound(LevelSounds sound)
    {
        if (!GameData.IsSoundsEnabled())
            return;

        // Each enum value plays its own AudioSource; a value outside the four plays nothing.
        switch (sound)
        {
            case LevelSounds.LowFuel:
                lowFuelSound.Play();
                break;
            case LevelSounds.Star1:
                star1Sound.Play();
                break;
            case LevelSounds.Star2:
                star2Sound.Play();
                break;
            case LevelSounds.Star3:
                star3Sound.Play();
                break;
        }
    }
}
