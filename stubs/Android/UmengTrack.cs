// Stand-in for the native Android plugin com.rq.plugin.UmengTrack (Umeng analytics): prints each event.
using System.Globalization;
using UnityEngine;

namespace com.rq.plugin
{
    [JavaClass]
    internal static class UmengTrack
    {
        public static void TrackEvent(string json)
        {
            Debug.Log("[track] UmengTrack.TrackEvent " + json);
        }

        public static void TrackEventValue(string json)
        {
            Debug.Log("[track] UmengTrack.TrackEventValue " + json);
        }

        public static void TrackPay(float price, string item, int channel, int value)
        {
            Debug.Log("[track] UmengTrack.TrackPay " + price.ToString(CultureInfo.InvariantCulture) + " " + item + " " + channel + " " + value);
        }

        public static void TrackPlayLevel(int state, string levelName)
        {
            Debug.Log("[track] UmengTrack.TrackPlayLevel " + state + " " + levelName);
        }

        public static void TrackLevelUp(int level)
        {
            Debug.Log("[track] UmengTrack.TrackLevelUp " + level);
        }
    }
}
