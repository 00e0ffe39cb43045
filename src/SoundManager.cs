/*
 * Plays audio clips loaded from Resources by name on audio sources it adds to its own object: one
 * looping music source, one looping effect source, sixteen effect channels and eight voice
 * channels. Every public play, pause, resume or stop call goes through InitIfNeeded before it
 * touches a source. Update pushes the shared SoundVolume onto every source each frame, so a change
 * to its fields takes effect on the next frame. SaveVolumeAll and LoadVolumeAll keep the three
 * channel volumes in PlayerPrefs, but not the mute flag.
 */
using UnityEngine;

/// <summary>
/// Volumes of the three channels and the mute switch (the ad playback mutes everything).
/// </summary>
[System.Serializable]
public class SoundVolume
{
    /// <summary>
    /// Each value is copied to AudioSource.volume, which Unity clamps to the range 0 to 1.
    /// </summary>
    public float bgm = 1.0f;
    public float se = 1.0f;
    public float voice = 1.0f;
    /// <summary>
    /// When true, every source is muted but keeps playing, and the flag is not written to
    /// PlayerPrefs.
    /// </summary>
    public bool mute = false;
}

/// <summary>
/// Plays music, sound effects and voices by clip name (Resources). One music source, a pool of
/// effect and voice sources; the volumes are applied every frame and kept in PlayerPrefs.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    public SoundVolume volume = new SoundVolume();

    // Debug表示をするか
    public bool LogON = false;

    /// <summary>
    /// Number of one-shot effects that can sound at once; a seventeenth effect, played while all
    /// sixteen are busy, cuts off channel 0 (see PlayOn).
    /// </summary>
    private const int SeChannels = 16;
    private const int VoiceChannels = 8;

    /// <summary>
    /// Null until Init runs, and ApplyVolume treats it as the sign that the sources exist.
    /// </summary>
    private AudioSource bgmSource;
    private AudioSource seLoopSource;
    private AudioSource[] seSources;
    private AudioSource[] voiceSources;

    /// <summary>
    /// Adds 26 AudioSources to this object (1 music, 1 looping effect, 16 effect, 8 voice). Only
    /// the music and looping-effect sources are set to loop.
    /// </summary>
    protected override void Init()
    {
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;
        seLoopSource = gameObject.AddComponent<AudioSource>();
        seLoopSource.loop = true;
        seSources = new AudioSource[SeChannels];
        for (int i = 0; i < SeChannels; i++)
        {
            seSources[i] = gameObject.AddComponent<AudioSource>();
        }
        voiceSources = new AudioSource[VoiceChannels];
        for (int i = 0; i < VoiceChannels; i++)
        {
            voiceSources[i] = gameObject.AddComponent<AudioSource>();
        }
        ApplyVolume();
    }

    void Update()
    {
        ApplyVolume();
    }

    /// <summary>
    /// The null check skips the work while the sources do not exist yet.
    /// </summary>
    private void ApplyVolume()
    {
        if (bgmSource == null)
        {
            return;
        }
        bgmSource.mute = volume.mute;
        bgmSource.volume = volume.bgm;
        seLoopSource.mute = volume.mute;
        seLoopSource.volume = volume.se;
        for (int i = 0; i < seSources.Length; i++)
        {
            seSources[i].mute = volume.mute;
            seSources[i].volume = volume.se;
        }
        for (int i = 0; i < voiceSources.Length; i++)
        {
            voiceSources[i].mute = volume.mute;
            voiceSources[i].volume = volume.voice;
        }
    }

    /// <summary>
    /// Returns null and logs a warning when Resources has no clip at that path. Every caller then
    /// returns without touching its source, so whatever is already playing continues.
    /// </summary>
    private AudioClip GetClip(string name)
    {
        AudioClip clip = Resources.Load<AudioClip>(name);
        if (clip == null)
        {
            Debug.LogWarning("SoundManager: no clip " + name);
        }
        else if (LogON)
        {
            Debug.Log("SoundManager: " + name);
        }
        return clip;
    }

    // 空いているチャンネルで鳴らす。全部使用中なら一番目を使う
    private void PlayOn(AudioSource[] sources, string name)
    {
        InitIfNeeded();
        AudioClip clip = GetClip(name);
        if (clip == null)
        {
            return;
        }
        // The scan starts at 0 and takes the lowest idle channel. For example, with channels 0 and
        // 1 busy and channel 2 idle, channel 2 is used.
        AudioSource source = sources[0];
        for (int i = 0; i < sources.Length; i++)
        {
            if (!sources[i].isPlaying)
            {
                source = sources[i];
                break;
            }
        }
        source.clip = clip;
        source.Play();
    }

    //------------------------------------------------------------
    // BGM
    //------------------------------------------------------------
    public void PlayBgm(string name)
    {
        InitIfNeeded();
        // The same tune already playing goes on without restarting.
        if (bgmSource.clip != null && bgmSource.clip.name == name && bgmSource.isPlaying)
        {
            return;
        }
        // The clip is loaded before the current one stops, so a bad name leaves the current tune
        // playing.
        AudioClip clip = GetClip(name);
        if (clip == null)
        {
            return;
        }
        bgmSource.Stop();
        bgmSource.clip = clip;
        bgmSource.Play();
    }

    /// <summary>
    /// Pauses only when the named tune is the current clip; any other name is ignored.
    /// </summary>
    public void PauseBgm(string name)
    {
        InitIfNeeded();
        if (bgmSource.clip != null && bgmSource.clip.name == name)
        {
            bgmSource.Pause();
        }
    }

    /// <summary>
    /// Unpauses the named tune if it is the current clip. Otherwise it starts the tune from the
    /// beginning through PlayBgm, which replaces whatever was playing.
    /// </summary>
    public void ResumeBgm(string name)
    {
        InitIfNeeded();
        if (bgmSource.clip != null && bgmSource.clip.name == name)
        {
            bgmSource.UnPause();
        }
        else
        {
            PlayBgm(name);
        }
    }

    public void StopBgm()
    {
        InitIfNeeded();
        bgmSource.Stop();
        // Clearing the clip means a later PlayBgm or ResumeBgm of the same name starts over
        // instead of matching the old clip.
        bgmSource.clip = null;
    }

    //------------------------------------------------------------
    // SE
    //------------------------------------------------------------
    public void PlaySe(string name)
    {
        PlayOn(seSources, name);
    }

    // ループ再生は一つだけ。StopSeで止める
    public void PlaySeLoop(string name)
    {
        InitIfNeeded();
        AudioClip clip = GetClip(name);
        if (clip == null)
        {
            return;
        }
        // Stopping first replaces any loop already running with the new clip.
        seLoopSource.Stop();
        seLoopSource.clip = clip;
        seLoopSource.Play();
    }

    /// <summary>
    /// Stops the looping effect and all sixteen effect channels; voices and music keep playing.
    /// </summary>
    public void StopSe()
    {
        InitIfNeeded();
        seLoopSource.Stop();
        for (int i = 0; i < seSources.Length; i++)
        {
            seSources[i].Stop();
        }
    }

    //------------------------------------------------------------
    // Voice
    //------------------------------------------------------------
    public void PlayVoice(string name)
    {
        PlayOn(voiceSources, name);
    }

    //------------------------------------------------------------
    // 音量の保存と読み込み
    //------------------------------------------------------------
    public void SaveVolumeAll()
    {
        PlayerPrefs.SetFloat("VolumeBGM", volume.bgm);
        PlayerPrefs.SetFloat("VolumeSE", volume.se);
        PlayerPrefs.SetFloat("VolumeVoice", volume.voice);
        // Save writes the values to storage now rather than waiting for application exit.
        PlayerPrefs.Save();
    }

    public void LoadVolumeAll()
    {
        // The current values serve as defaults, so a key that was never saved leaves that volume
        // unchanged.
        volume.bgm = PlayerPrefs.GetFloat("VolumeBGM", volume.bgm);
        volume.se = PlayerPrefs.GetFloat("VolumeSE", volume.se);
        volume.voice = PlayerPrefs.GetFloat("VolumeVoice", volume.voice);
        // The volumes are applied at once, so the loaded values don't wait for the next Update.
        ApplyVolume();
    }
}
