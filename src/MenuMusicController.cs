using UnityEngine;

/// <summary>
/// Plays the menu's background music and sounds, each only while its setting is on.
/// </summary>
public class MenuMusicController : MonoBehaviour
{
    public AudioSource backgroundMusic;
    public AudioSource clickSound;
    public AudioSource drillSound;

    private void Start()
    {
        if (GameData.IsMusicEnabled())
        {
            PlayBackgroundMusic();
        }
    }

    public void PlayBackgroundMusic()
    {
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

    public void PlayDrillSound()
    {
        if (GameData.IsSoundsEnabled())
        {
            drillSound.Play();
        }
    }
}
