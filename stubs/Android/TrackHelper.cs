// Stand-in for the native Android plugin com.rq.plugin.TrackHelper (analytics): prints each event.
using UnityEngine;

namespace com.rq.plugin
{
    [JavaClass]
    internal static class TrackHelper
    {
        /// <summary>The event as a JSON array [name, {properties}].</summary>
        public static void TrackEvent(string json)
        {
            Debug.Log("[track] TrackHelper.TrackEvent " + json);
        }
    }
}
