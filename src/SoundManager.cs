/*
 * Plays background music and one-shot effects from a named clip table through two AudioSources. It
 * keeps their mute state in step with the music and sound flags stored in the user's global game
 * data. The static helpers forward to share, which Awake sets, so they need this component to be
 * awake first.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class SoundManager : SerializedMonoBehaviour
{
    /// <summary>
    /// 音乐构成：
    /// BGM
    /// CardChanged 切换卡牌
    /// CardUISelected 点击选中卡牌
    /// TurretExploit 炮塔爆炸
    /// TurretProduct 炮塔生产
    /// Money 获得金币
    /// RemindFight 战斗提示
    /// ButtonClick按钮点击
    /// ButtonClose按钮退出或返回
    /// Victory 战斗胜利
    /// Lose 战斗失败
    /// 
    /// </summary>
    public Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

    public static SoundManager share;

    public AudioSource musicSource;
    public AudioSource soundSource;

    public bool IsTurnOnMusic
    {
        get => UserDataManager.GameData.global.musicOn;
        set
        {
            musicSource.mute = !value;
            UserDataManager.GameData.global.musicOn = value;
        }
    }

    public bool IsTurnOnSound
    {
        get => UserDataManager.GameData.global.soundOn;
        set
        {
            soundSource.mute = !value;
            UserDataManager.GameData.global.soundOn = value;
        }
    }
    private void Awake()
    {
        share = this;
    }

    private void Start()
    {
        // Applies the saved flags at startup, since the setters only run when a toggle changes.
        musicSource.mute = !IsTurnOnMusic;
        soundSource.mute = !IsTurnOnSound;
    }

    public void PlayBgm()
    {
        // Indexes "BGM" directly, so a missing key throws; the clip restarts only when a different
        // one was assigned.
        if (musicSource.clip != sounds["BGM"])
        {
            musicSource.clip = sounds["BGM"];
            musicSource.Play();
        }
    }

    public void PlayPveBgm()
    {
        musicSource.clip = sounds["BGM_PVE"];
        musicSource.Play();
    }

    public void PlayMusic(string key)
    {
        // A missing key or a null clip is skipped silently, and a clip that is already assigned is
        // not restarted.
        if (sounds.ContainsKey(key)&&sounds[key] && musicSource.clip != sounds[key])
        {
            musicSource.clip = sounds[key];
            musicSource.Play();
        }
    }

    public void PlaySound(string key)
    {
        if (sounds.ContainsKey(key)&&sounds[key])
        {
            // PlayOneShot lets overlapping effects play together without cutting each other off.
            soundSource.PlayOneShot(sounds[key]);
        }
    }

    public void PlayMusic()
    {
        // Resumes whatever clip is assigned, and only when nothing is playing.
        if (!musicSource.isPlaying)
        {
            musicSource.Play();
        }
    }

    public static void PlayMsc(string key)
    {
        share.PlayMusic(key);
    }

    public static void PlayButton()
    {
        share.PlaySound("ButtonClick");
    }

    public static void PlayButtonClose()
    {
        share.PlaySound("ButtonClose");
    }

    public static void PlayAudioClip(string key)
    {
        share.PlaySound(key);
    }
}
