// Stand-in for Unity's audio (Unity engine): AudioSource and AudioClip. Nothing is heard; a source
// plays its clip for the clip's length in real time (forever when looping) and reports isPlaying.
using System;

namespace UnityEngine
{
    /// <summary>A sound; the art is missing, so it is a placeholder with a name and a length.</summary>
    public class AudioClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length { get; private set; } = 1f;

        public AudioClip()
        {
        }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        public bool loop;

        [NonSerialized] private bool _playing;
        [NonSerialized] private float _time;

        public bool isPlaying
        {
            get { return _playing; }
        }

        /// <summary>Plays clip from the start; with no clip nothing plays.</summary>
        public void Play()
        {
            _playing = clip != null;
            _time = 0f;
        }

        public void Stop()
        {
            _playing = false;
        }

        /// <summary>Plays a clip over whatever plays; it does not change clip or isPlaying.</summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        private void Update()
        {
            if (!_playing)
            {
                return;
            }
            _time += Time.unscaledDeltaTime;
            if (clip == null || !loop && _time >= clip.length)
            {
                _playing = false;
            }
        }

        private void OnDisable()
        {
            _playing = false;
        }
    }
}
