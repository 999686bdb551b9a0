// Stand-in for Spine.Unity.SkeletonDataAsset (spine-unity): the skeleton's plain data, loaded as a
// data asset: each animation's name, length and events. No bones, no images.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class AnimationInfo
        {
            public string name;
            /// <summary>Length in seconds.</summary>
            public float duration = 1;
            public List<EventInfo> events = new List<EventInfo>();
        }

        [Serializable]
        public class EventInfo
        {
            /// <summary>Seconds from the animation's start.</summary>
            public float time;
            public string name;
        }

        public List<AnimationInfo> animations = new List<AnimationInfo>();

        /// <summary>The named animation of the asset; one of 1 s without events where there is none.</summary>
        internal static Animation FindAnimation(SkeletonDataAsset asset, string name)
        {
            var events = new List<KeyValuePair<float, EventData>>();
            AnimationInfo info = asset != null && asset.animations != null ? asset.animations.Find(a => a != null && a.name == name) : null;
            if (info == null)
            {
                return new Animation(name, 1, events);
            }
            if (info.events != null)
            {
                foreach (EventInfo e in info.events)
                {
                    events.Add(new KeyValuePair<float, EventData>(e.time, new EventData(e.name)));
                }
                events.Sort((a, b) => a.Key.CompareTo(b.Key));
            }
            return new Animation(name, info.duration, events);
        }
    }
}
