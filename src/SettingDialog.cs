/*
 * Binds the settings switches to stored values. Start sets each assigned switch from the current
 * sound, music, frame-rate or damage setting, and each click handler writes the switch's new value
 * back.
 */
using UnityEngine;

public class SettingDialog : DialogBase
{
    public SettingSwitch soundSwitch;
    public SettingSwitch musicSwitch;
    public SettingSwitch highFpsSwitch;
    public SettingSwitch showDamageSwitch;
    
    protected void Start()
    {
        base.Start();
        // Each switch is optional; an unassigned one is skipped and its handler simply never
        // fires.
        if (soundSwitch != null)
        {
            soundSwitch.Init(SoundManager.share.IsTurnOnSound);
        }
        if (musicSwitch != null)
        {
            musicSwitch.Init(SoundManager.share.IsTurnOnMusic);
        }

        if (highFpsSwitch != null)
        {
            highFpsSwitch.Init(UserDataManager.HighFps);
        }
        
        if (showDamageSwitch != null)
        {
            showDamageSwitch.Init(UserDataManager.ShowDamage);
        }
    }

    public void SoundSwitchClick(bool isOn)
    {
        SoundManager.share.IsTurnOnSound = isOn;
    }

    public void MusicSwitchClick(bool isOn)
    {
        SoundManager.share.IsTurnOnMusic = isOn;
    }

    public void HighFpsSwitchClick(bool isOn)
    {
        // The setting is stored first and the frame rate applied at once: 60 when on, 20 when off.
        UserDataManager.HighFps = isOn;
        Application.targetFrameRate = UserDataManager.HighFps ? 60 : 20;
    }

    public void ShowDamageSwitchClick(bool isOn)
    {
        UserDataManager.ShowDamage = isOn;
    }
}
