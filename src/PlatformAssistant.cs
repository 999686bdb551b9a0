/*
 * Bridges C# to Java on Android through Unity's JNI helpers: calls on the current Unity activity,
 * static calls on named plugin classes, and a dictionary-to-HashMap converter. Off Android the
 * calls do nothing, and typed calls return the default value. Both CallAndroidStatic overloads
 * also return early when GameTest.isTest is set. Each Java class or activity wrapper is disposed
 * after its single call.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PlatformAssistant
{
    public static bool isTest = false;

    private const string ANDROID_CLASS = "com.unity3d.player.UnityPlayer";
    private const string ANDROID_ACTIVITY = "currentActivity";

    /// <summary>
    /// Builds a java.util.HashMap by calling put through raw JNI for each pair. The Java key and
    /// value wrappers are disposed after each put. The returned map wrapper belongs to the caller.
    /// </summary>
    private static AndroidJavaObject ToJavaHashMap(Dictionary<string, string> dic)
    {
        AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap");
        IntPtr putMethod = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put",
            "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
        object[] args = new object[2];
        foreach (KeyValuePair<string, string> kvp in dic)
        {
            using (AndroidJavaObject javaKey = new AndroidJavaObject("java.lang.String", kvp.Key))
            using (AndroidJavaObject javaValue = new AndroidJavaObject("java.lang.String", kvp.Value))
            {
                args[0] = javaKey;
                args[1] = javaValue;
                AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), putMethod,
                AndroidJNIHelper.CreateJNIArgArray(args));
            }
        }
        return hashMap;
    }

    /// <summary>
    /// Returns quietly when the activity is null, so the call is simply dropped instead of
    /// throwing.
    /// </summary>
    public static void UnityCallAndroid(string method, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
            using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>(ANDROID_ACTIVITY))
            {
                if (activity == null)
                {
                    return;
                }
                activity.Call(method, args);
            }
        }
    }

    public static void CallAndroidStatic(string className, string method, params object[] args)
    {
        if (GameTest.isTest) return;

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(className))
            {
                jc.CallStatic(method, args);
            }
        }
    }

    /// <summary>
    /// Returns default(T) in test mode and off Android, so, for example, a bool query such as
    /// HasVideo reports false in both cases.
    /// </summary>
    public static T CallAndroidStatic<T>(string className, string method, params object[] args)
    {
        if (GameTest.isTest)
        {
            return default(T);
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(className))
            {
                return jc.CallStatic<T>(method, args);
            }
        }
        else
        {
            return default(T);
        }
    }

    public static string GetVersionName()
    {
        // Every platform other than Android gets this fallback value.
        string version = "0.0.0";
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
            using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>(ANDROID_ACTIVITY))
            {
                // Calls a getVersionName method on the activity object itself.
                version = activity.Call<string>("getVersionName");
            }
        }
        return version;
    }
}
