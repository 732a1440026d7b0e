/*
 * Keeps one audio player that survives scene loads: the first instance becomes the static
 * Instance, and later copies destroy themselves. Sounds are played or stopped by using a sound ID
 * as an index into the audio source array.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public AudioSource[] audios;

    void Awake()
    {
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            Destroy (this.gameObject);
        }

        DontDestroyOnLoad (this.gameObject);
    }

    public void PlaySoundWithGameSoundID(GameSoundID soundID)
    {
        try
        {
            // An ID outside the array raises an exception that is caught and logged instead of
            // thrown.
            audios[(int) soundID].Play();

        } catch (Exception ex)
        {
            Debug.Log(ex.ToString());
        }
    }

    public void StopSoundWithGameSoungID(GameSoundID soundID)
    {
        try
        {
            audios[(int)soundID].Stop();

        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
        }
    }

    public void PlayButtonSoundEffetct()
    {
        PlaySoundWithGameSoundID (GameSoundID.SE_MeunButtonClick);
    }

}
