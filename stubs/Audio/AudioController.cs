// Stand-in for the audio toolkit's AudioController (plays nothing; keeps what it was asked).
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static AudioController Instance;

    // Records: the music now playing (null when stopped or disabled), whether all audio is paused,
    // and every sound played with Play.
    public static string CurrentMusic;
    public static bool IsPaused;
    public static List<string> Played = new List<string>();

    private static bool s_musicEnabled = true;

    public bool musicEnabled
    {
        get { return s_musicEnabled; }
        set { EnableMusic(value); }
    }

    private void Awake()
    {
        Instance = this;
    }

    public static void Play(string audioID) { Played.Add(audioID); }

    // Music stays silent while it is disabled.
    public static void PlayMusic(string audioID)
    {
        if (s_musicEnabled)
            CurrentMusic = audioID;
    }

    public static void StopMusic() { CurrentMusic = null; }

    public static void PauseAll(float fadeOut) { IsPaused = true; }

    public static void UnpauseAll(float fadeIn) { IsPaused = false; }

    public static void EnableMusic(bool enabled)
    {
        s_musicEnabled = enabled;
        if (!enabled)
            CurrentMusic = null;
    }
}
