/*
 * Sends analytics events to a native Android tracking plugin through static calls on one plugin
 * class. The events are level-ups, level play states, payments, and JSON-encoded events with or
 * without a value. Each method returns early in the Windows or macOS editor. Other non-Android
 * platforms and test mode are filtered out inside PlatformAssistant.CallAndroidStatic.
 */
using UnityEngine;

public class UmengTrack
{
    private const string ANDROID_CLASS = "com.rq.plugin.UmengTrack";

    private const string TRACK_EVENT = "TrackEvent";
    private const string TRACK_EVENT_VALUE = "TrackEventValue";
    private const string TRACK_PAY = "TrackPay";
    private const string TRACK_PLAY_LEVEL = "TrackPlayLevel";
    private const string TRACK_LEVEL_UP = "TrackLevelUp";

    public static void LevelUpTrack(int level)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        // The level is passed as a boxed int, so the native method must accept an int parameter.
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, TRACK_LEVEL_UP, level);
    }

    public static void PlayLevelTrack(int state, string levelname)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, TRACK_PLAY_LEVEL, state, levelname);
    }

    public static void PayTrack(float price, string item, int channel, int value)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        // Arguments go in this order as boxed values, so the native method's parameters must match
        // float, string, int, int.
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, TRACK_PAY, price, item, channel, value);
    }

    public static void EventValueTrack(string jsonstring)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        // The JSON string is passed on unchanged; nothing here encodes or validates it.
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, TRACK_EVENT_VALUE, jsonstring);
    }

    public static void EventTrack(string jsonstring)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, TRACK_EVENT, jsonstring);
    }
}
