// Stand-in for the audio toolkit's AudioController (plays nothing; keeps the music it was asked to play).
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static AudioController Instance;

    // The music now playing: null when stopped or disabled.
    public static string CurrentMusic;

    private static bool s_musicEnabled = true;

    public bool musicEnabled
    {
        set { EnableMusic(value); }
    }

    private void Awake()
    {
        Instance = this;
    }

    public static void Play(string audioID)
    {
    }

    // Music stays silent while it is disabled.
    public static void PlayMusic(string audioID)
    {
        if (s_musicEnabled)
            CurrentMusic = audioID;
    }

    public static void StopMusic() { CurrentMusic = null; }

    public static void PauseAll(float fadeOut)
    {
    }

    public static void UnpauseAll(float fadeIn)
    {
    }

    public static void EnableMusic(bool enabled)
    {
        s_musicEnabled = enabled;
        if (!enabled)
            CurrentMusic = null;
    }
}
