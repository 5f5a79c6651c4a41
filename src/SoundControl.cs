/*
 * Manages sound as a persistent singleton: the first instance survives scene loads and later ones
 * are destroyed. In isSound and isMusic, 0 means on and 1 means off; both are loaded from
 * PlayerPrefs at Start. Each Play method plays a one-shot clip on AudSound only while sound is on.
 * The toggles flip a flag, start or stop the music, and save straight away.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundControl : MonoBehaviour
{
    #region BaseComponent
    static SoundControl instance;
    public static SoundControl Instance
    {
        get
        {
            return instance;
        }
    }
    public AudioSource AudSound;
    public AudioSource AudMusic;
    public AudioClip Aud_Click;
    public AudioClip Aud_Hit;
    public AudioClip Aud_Miss;
    public AudioClip Aud_Coin;
    public AudioClip Aud_BGR;
    public AudioClip Aud_Win;
    public AudioClip Aud_Fail;
    #endregion

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if(instance!=this)
        {
            Destroy(gameObject);
        }
    }
    private void Start()
    {
        // A missing key reads as 0, so sound and music start on for a new player.
        isSound = PlayerPrefs.GetInt(KeySave.KeySound, 0);
        isMusic = PlayerPrefs.GetInt(KeySave.KeyMusic, 0);
        if(isMusic == 0)
        {
            AudMusic.Play();
        }
    }

    public int isSound;
    public int isMusic;
    void CheckStatus()
    {
    }

    #region Public function
    public void PlayClick()
    {
        if(isSound == 0)
        {
            AudSound.PlayOneShot(Aud_Click);
        }
    }

    public void PlayHit()
    {
        if (isSound == 0)
        {
            AudSound.PlayOneShot(Aud_Hit);
        }
    }


    public void PlayMiss()
    {
        if (isSound == 0)
        {
            AudSound.PlayOneShot(Aud_Miss);
        }

    }
    public void PlayCoin()
    {
        if (isSound == 0)
        {
            AudSound.PlayOneShot(Aud_Coin);
        }

    }
    public void PlayWin()
    {
        if (isSound == 0)
        {
            AudSound.PlayOneShot(Aud_Win);
        }

    }
    public void PlayFail()
    {
        if (isSound == 0)
        {
            AudSound.PlayOneShot(Aud_Fail);
        }

    }

    /// <summary>
    /// Affects only clips played after the toggle; anything already playing continues.
    /// </summary>
    public void ChangeSettingSound()
    {
        if(isSound == 0)
        {
            isSound = 1;
            PlayerPrefs.SetInt(KeySave.KeySound, 1);
            PlayerPrefs.Save();
        }
        else
        {
            isSound = 0;
            PlayerPrefs.SetInt(KeySave.KeySound, 0);
            PlayerPrefs.Save();
        }
    }
    public void ChangeaSettingMusic()
    {
        if (isMusic == 0)
        {
            isMusic = 1;
            AudMusic.Stop();
            PlayerPrefs.SetInt(KeySave.KeyMusic, 1);
            PlayerPrefs.Save();
        }
        else
        {
            isMusic = 0;
            AudMusic.Play();
            PlayerPrefs.SetInt(KeySave.KeyMusic, 0);
            PlayerPrefs.Save();
        }
    }

    public void PlayOther(AudioClip _other)
    {
        if (isSound == 0)
        {
            AudSound.PlayOneShot(_other);
        }
    }
    /// <summary>
    /// Plays the background clip as a one-shot on the sound source, so the sound setting controls
    /// it, not the music setting.
    /// </summary>
    public void PlayBGRMusic()
    {
        if (isSound == 0)
        {
            AudSound.PlayOneShot(Aud_BGR);
        }
    }
    #endregion
}
