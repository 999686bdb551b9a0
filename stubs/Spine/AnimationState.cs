// Stand-in for Spine's runtime animation state (Spine: AnimationState, TrackEntry, Animation, Event,
// EventData): plays named animations on tracks by their plain length and events, with no drawing.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>An animation of the skeleton: its name and length in seconds.</summary>
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }

        internal readonly List<KeyValuePair<float, EventData>> events;

        internal Animation(string name, float duration, List<KeyValuePair<float, EventData>> events)
        {
            Name = name;
            Duration = duration;
            this.events = events;
        }
    }

    public class EventData
    {
        public string Name { get; private set; }

        internal EventData(string name)
        {
            Name = name;
        }
    }

    /// <summary>An event of an animation, raised when the animation's time passes it.</summary>
    public class Event
    {
        public EventData Data { get; private set; }
        public float Time { get; private set; }

        internal Event(EventData data, float time)
        {
            Data = data;
            Time = time;
        }
    }

    /// <summary>An animation playing on one track.</summary>
    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1;
        /// <summary>Seconds played, over all loops.</summary>
        public float TrackTime { get; set; }
    }

    /// <summary>
    /// The tracks of a skeleton. It advances only when its owner calls Update: Event fires when an
    /// event's time is passed, Complete when the animation's length is reached (each loop when looping).
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        private readonly System.Func<Unity.SkeletonDataAsset> data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        /// <param name="data">The owner's current skeleton data, read at each SetAnimation.</param>
        internal AnimationState(System.Func<Unity.SkeletonDataAsset> data)
        {
            this.data = data;
        }

        /// <summary>Starts the named animation from its start on the track, replacing what played there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            var entry = new TrackEntry
            {
                TrackIndex = trackIndex,
                Animation = Unity.SkeletonDataAsset.FindAnimation(data(), animationName),
                Loop = loop
            };
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Stops the track, without Complete.</summary>
        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count)
            {
                tracks[trackIndex] = null;
            }
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry != null)
                {
                    Advance(entry, delta * entry.TimeScale);
                }
            }
        }

        private void Advance(TrackEntry entry, float delta)
        {
            float duration = entry.Animation.Duration;
            float from = entry.TrackTime;
            float to = from + delta;
            entry.TrackTime = to;
            if (delta <= 0)
            {
                return;
            }
            if (duration <= 0)
            {
                if (from == 0)
                {
                    FireEvents(entry, -1, 0);
                    Complete?.Invoke(entry);
                }
                return;
            }
            if (!entry.Loop)
            {
                FireEvents(entry, from > 0 ? from : -1, System.Math.Min(to, duration));
                if (from < duration && to >= duration && tracks.Contains(entry))
                {
                    Complete?.Invoke(entry);
                }
                return;
            }
            // Each loop reached in this step: its events, then Complete if it ends.
            int loop = (int)(from / duration);
            while (tracks.Contains(entry))
            {
                float loopStart = loop * duration;
                float loopEnd = loopStart + duration;
                float after = from > loopStart || (from == loopStart && from > 0) ? from - loopStart : -1;
                FireEvents(entry, after, System.Math.Min(to, loopEnd) - loopStart);
                if (to < loopEnd)
                {
                    break;
                }
                Complete?.Invoke(entry);
                loop++;
            }
        }

        /// <summary>Raises the events of the animation whose time is in (after, upTo].</summary>
        private void FireEvents(TrackEntry entry, float after, float upTo)
        {
            foreach (KeyValuePair<float, EventData> e in entry.Animation.events)
            {
                if (e.Key > after && e.Key <= upTo && tracks.Contains(entry))
                {
                    Event?.Invoke(entry, new Event(e.Value, e.Key));
                }
            }
        }
    }
}
