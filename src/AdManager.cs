/*
 * Wraps a native Android ad plugin behind a singleton that is created on first use and kept across
 * scenes. Every load, query and show request becomes a static call on one plugin class. ShowVideo
 * stores a label and a completion callback in fields that the OnVideo* handlers read later, so
 * those handlers report tracking events against the most recent request. In the editor, or when
 * GameTest.isTest is set, the video counts as finished at once, so the callback runs without any
 * native call.
 */
using UnityEngine;
using System;

public class AdManager : MonoBehaviour
{
    private const string ANDROID_CLASS = "com.rq.plugin.AdManager";

    private static AdManager inst;
    /// <summary>
    /// Creates a GameObject on the first call and marks it DontDestroyOnLoad, so later calls after
    /// scene loads return the same component.
    /// </summary>
    public static AdManager GetInstance()
    {
        if (inst != null)
        {
            return inst;
        }
        else
        {
            GameObject go = new GameObject("AdManager");
            inst = go.AddComponent<AdManager>();
            DontDestroyOnLoad(inst.gameObject);
            return inst;
        }
    }

    void Start()
    {

    }

    public void LoadVideo()
    {
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, "LoadVideo");
    }

    public bool HasVideo()
    {
        return PlatformAssistant.CallAndroidStatic<bool>(ANDROID_CLASS, "HasVideo");
    }
    private Action _videoCallback;
    private string _videoGetType;

    private float _timeScale;
    private bool _musicStatus;
    private bool _soundStatus;
    /// <summary>
    /// Each call overwrites the stored label and callback, so a pending video's completion reports
    /// under the latest request. When no video is ready it only shows a tip, and the caller has to
    /// request again.
    /// </summary>
    public void ShowVideo(string desc = "None", Action callback = null)
    {
        _videoGetType = desc;
        _videoCallback = callback;

        TrackingManager.GetInstance().VideoBtnClick(_videoGetType);


        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || GameTest.isTest)
        {
            OnVideoFinished("");
            return;
        }

        if (!HasVideo())
        {
            TipManager.GetInst().ShowTip("视频加载中...");
        }
        else
        {
            TrackingManager.GetInstance().PlayVideoStart(_videoGetType);
            PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, "ShowVideo");
        }
    }

    public bool HasBanner()
    {
        return PlatformAssistant.CallAndroidStatic<bool>(ANDROID_CLASS, "HasBanner");
    }
    public void ShowBanner(bool isTop = false)
    {
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, "ShowBanner");
    }

    public void HideBanner()
    {
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, "HideBanner");
    }

    public void ShowInterstitial()
    {
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, "ShowInterstitial");
    }

    public void OnVideoStart(string msg = "")
    {
        TrackingManager.GetInstance().PlayVideoStart(_videoGetType);
    }
    public void OnVideoClick(string msg = "")
    {
        TrackingManager.GetInstance().ClickVideo(_videoGetType);
    }
    /// <summary>
    /// Runs the stored callback first, then logs the end event with a fixed value of 1 before
    /// delegating to the close handler.
    /// </summary>
    public void OnVideoFinished(string msg = "")
    {
        if (_videoCallback != null) _videoCallback();

        TrackingManager.GetInstance().PlayVideoEnd(_videoGetType, 1);
        OnVideoClosed("");
    }
    public void OnVideoClosed(string msg = "")
    {
    }
}
