// Stand-in for Unity's rendering components (Unity engine): Canvas, CanvasGroup, Renderer, LineRenderer,
// ParticleSystem, Sprite, RenderMode and FontStyle. Nothing is drawn; they hold their values, and a
// particle system runs for its duration and then sends OnParticleSystemStopped.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public bool overrideSorting;
        public int sortingOrder;
    }

    /// <summary>Fades and blocks a UI subtree: alpha, whether it takes pointer input, whether it can be used.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class Renderer : Component
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private List<Vector3> _positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public int positionCount
        {
            get { return _positions.Count; }
            set
            {
                while (_positions.Count < value)
                {
                    _positions.Add(Vector3.zero);
                }
                if (_positions.Count > value)
                {
                    _positions.RemoveRange(value, _positions.Count - value);
                }
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }
    }

    /// <summary>
    /// A particle system without particles: Play runs it for duration seconds of game time (forever when
    /// loop is set), then it stops by itself. When a running system ends, by itself or after Stop, it
    /// sends OnParticleSystemStopped to its object one frame later (Unity's stop action "Callback"),
    /// unless Play restarts it first. An inactive object's system is reset silently.
    /// </summary>
    public class ParticleSystem : Component
    {
        /// <summary>Seconds one play lasts (Unity's main.duration plus the particles' lifetime).</summary>
        public float duration = 1f;

        /// <summary>Whether it plays until stopped (Unity's main.loop).</summary>
        public bool loop;

        [NonSerialized] private bool _playing;
        [NonSerialized] private bool _alive;
        [NonSerialized] private float _time;
        [NonSerialized] private bool _ticking;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
            _alive = true;
            _time = 0f;
            if (!_ticking)
            {
                _ticking = true;
                PlayerLoop.Tick += OnTick;
            }
        }

        /// <summary>Stops emitting; the stop message follows on the next frame.</summary>
        public void Stop()
        {
            _playing = false;
        }

        private void OnTick()
        {
            if (destroyed || gameObject == null || !gameObject.activeInHierarchy)
            {
                _playing = false;
                _alive = false;
                Unhook();
                return;
            }
            if (_playing)
            {
                _time += Time.deltaTime;
                if (!loop && _time >= duration)
                {
                    _playing = false;
                }
                return;
            }
            if (_alive)
            {
                _alive = false;
                Unhook();
                gameObject.SendMessage("OnParticleSystemStopped");
            }
        }

        private void Unhook()
        {
            if (_ticking)
            {
                _ticking = false;
                PlayerLoop.Tick -= OnTick;
            }
        }
    }

    /// <summary>A sprite; the art is missing, so it is a blank placeholder with a name.</summary>
    public class Sprite : Object
    {
    }
}
