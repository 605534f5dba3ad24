/*
 * Static holder for two saved switches, music and sound, and for the two AudioSources that play UI
 * music and one-shot UI sounds on the UI camera's listener object. Load reads the switches from
 * PlayerPrefs and creates the sources. Each Enable or Disable call updates its flag and its
 * source's mute, saves both keys, and tells the current player to refresh its audio. The Enable,
 * Disable and Stop methods use the sources directly, so Load or a Play call must run first.
 */
using UnityEngine;

public class AudioManager
{
  private const string MusicKey = "MusicEnable";
  private const string SoundKey = "SoundEnable";

  private static bool _isEnableMusic = false;
  private static bool _isEnableSound = false;

  private static AudioListener mListener;
  private static AudioSource musicSource;
  private static AudioSource soundSource;

  public static void Load()
  {
    // A missing key counts as enabled, so a first run starts with both on; a stored 1 means on and
    // any other value means off.
    _isEnableMusic = PlayerPrefs.HasKey(MusicKey) ? (PlayerPrefs.GetInt(MusicKey) == 1) : true;
    _isEnableSound = PlayerPrefs.HasKey(SoundKey) ? (PlayerPrefs.GetInt(SoundKey) == 1) : true;

    InitSource();
  }

  public static void Save()
  {
    PlayerPrefs.SetInt(MusicKey, _isEnableMusic ? 1 : 0);
    PlayerPrefs.SetInt(SoundKey, _isEnableSound ? 1 : 0);
  }

  public static bool IsEnableMusic()
  {
    return _isEnableMusic;
  }

  public static bool IsEnableSound()
  {
    return _isEnableSound;
  }

  /// <summary>
  /// True only when both switches are off.
  /// </summary>
  public static bool MuteAll()
  {
    return (!IsEnableMusic()) && (!IsEnableSound());
  }

  public static void EnableMusic()
  {
    _isEnableMusic = true;
    musicSource.mute = false;

    Save();

    if (PlayerManager.Instance.CurrentPlayer != null)
    {
      PlayerManager.Instance.CurrentPlayer.UpdateAudioEnable();
    }
  }

  public static void DisableMusic()
  {
    _isEnableMusic = false;
    musicSource.mute = true;

    Save();

    if (PlayerManager.Instance.CurrentPlayer != null)
    {
      PlayerManager.Instance.CurrentPlayer.UpdateAudioEnable();
    }
  }

  public static void ToggleMusic()
  {
    if (_isEnableMusic)
    {
      DisableMusic();
    }
    else
    {
      EnableMusic();
    }
  }

  public static void EnableSound()
  {
    _isEnableSound = true;
    soundSource.mute = false;

    Save();

    if (PlayerManager.Instance.CurrentPlayer != null)
    {
      PlayerManager.Instance.CurrentPlayer.UpdateAudioEnable();
    }
  }

  public static void DisableSound()
  {
    _isEnableSound = false;
    soundSource.mute = true;

    Save();

    if (PlayerManager.Instance.CurrentPlayer != null)
    {
      PlayerManager.Instance.CurrentPlayer.UpdateAudioEnable();
    }
  }

  public static void ToggleSound()
  {
    if (_isEnableSound)
    {
      DisableSound();
    }
    else
    {
      EnableSound();
    }
  }

  //背景音乐，目前仅使用在UI界面上。场景切换不使用。
  public static void StopMusicUI()
  {
    musicSource.clip = null;
    musicSource.Stop();
  }

  public static void PlayMusicUI(string soundPath)
  {
    AudioClip ac = Utility.GetAudioClip(soundPath);

    // Creates the sources lazily if Load has not run yet, taking their mute state from the current
    // flags.
    if (musicSource == null)
    {
      InitSource();
    }

    musicSource.clip = ac;
    musicSource.loop = true;
    musicSource.Play();
  }

  public static void PlaySoundUI(string soundPath)
  {
    if (string.IsNullOrEmpty(soundPath))
    {
      return;
    }

    AudioClip ac = Utility.GetAudioClip(soundPath);

    PlaySoundUI(ac);
  }

  public static void PlaySoundUI(AudioClip ac)
  {
    if (soundSource == null)
    {
      InitSource();
    }

    // PlayOneShot lets overlapping UI sounds play without cutting each other off, unlike the
    // looping music source, whose clip is replaced.
    soundSource.PlayOneShot(ac);
  }

  private static void InitSource()
  {
    // Reuses the UI camera's AudioListener or adds one, and both sources go on that same object; a
    // source that already exists is left untouched.
    mListener = UICamera.mainCamera.GetComponent<AudioListener>();
    if (mListener == null)
    {
      mListener = UICamera.mainCamera.gameObject.AddComponent<AudioListener>();
    }

    if (musicSource == null)
    {
      musicSource = mListener.gameObject.AddComponent<AudioSource>();
      musicSource.mute = !_isEnableMusic;
    }

    if (soundSource == null)
    {
      soundSource = mListener.gameObject.AddComponent<AudioSource>();
      soundSource.mute = !_isEnableSound;
    }
  }

  public static void DisableUIListener()
  {
    mListener.enabled = false;
  }

  public static void EnableUIListener()
  {
    mListener.enabled = true;
  }
}
