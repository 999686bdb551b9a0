// Stand-in for the native Android plugin com.rq.plugin.AdManager (the ad SDK): rewarded videos, always watched.
using System.Collections.Generic;
using UnityEngine;

namespace com.rq.plugin
{
    [JavaClass]
    internal static class AdManager
    {
        /// <summary>The object the plugin answers, as the real one does with UnitySendMessage.</summary>
        private const string Receiver = "AdManager";

        private static bool _loaded;
        private static bool _ticking;
        private static int _frame;
        private static readonly List<KeyValuePair<int, string>> Pending = new List<KeyValuePair<int, string>>();

        public static void LoadVideo()
        {
            _loaded = true;
        }

        /// <summary>True once a video was loaded; the plugin loads the next one by itself.</summary>
        public static bool HasVideo()
        {
            return _loaded;
        }

        /// <summary>Plays the video: OnVideoStart next frame, OnVideoFinished two frames later, then OnVideoClosed.</summary>
        public static void ShowVideo()
        {
            if (!_loaded)
            {
                return;
            }
            Debug.Log("[ad] ShowVideo");
            if (!_ticking)
            {
                _ticking = true;
                PlayerLoop.Tick += Tick;
            }
            Pending.Add(new KeyValuePair<int, string>(_frame + 1, "OnVideoStart"));
            Pending.Add(new KeyValuePair<int, string>(_frame + 3, "OnVideoFinished"));
            Pending.Add(new KeyValuePair<int, string>(_frame + 4, "OnVideoClosed"));
        }

        public static bool HasBanner()
        {
            return true;
        }

        public static void ShowBanner()
        {
            Debug.Log("[ad] ShowBanner");
        }

        public static void HideBanner()
        {
            Debug.Log("[ad] HideBanner");
        }

        public static void ShowInterstitial()
        {
            Debug.Log("[ad] ShowInterstitial");
        }

        /// <summary>Sends the messages that are due this frame.</summary>
        private static void Tick()
        {
            _frame++;
            List<KeyValuePair<int, string>> due = Pending.FindAll(p => p.Key <= _frame);
            Pending.RemoveAll(p => p.Key <= _frame);
            foreach (KeyValuePair<int, string> p in due)
            {
                GameObject receiver = GameObject.Find(Receiver);
                if (receiver == null)
                {
                    Debug.Log("[ad] " + p.Value + ": no object named " + Receiver);
                    continue;
                }
                receiver.SendMessage(p.Value, "");
            }
        }
    }
}
