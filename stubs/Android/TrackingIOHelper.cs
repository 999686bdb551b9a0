// Stand-in for the native Android plugin com.rq.plugin.TrackingIOHelper (analytics): prints each event.
using UnityEngine;

namespace com.rq.plugin
{
    [JavaClass]
    internal static class TrackingIOHelper
    {
        public static void TrackEvent(string eventName)
        {
            Debug.Log("[track] TrackingIOHelper.TrackEvent " + eventName);
        }

        public static void ShowAd(string adId)
        {
            Debug.Log("[track] TrackingIOHelper.ShowAd " + adId);
        }

        public static void ClickAd(string adId)
        {
            Debug.Log("[track] TrackingIOHelper.ClickAd " + adId);
        }

        public static void SetGameTime(long time)
        {
            Debug.Log("[track] TrackingIOHelper.SetGameTime " + time);
        }
    }
}
