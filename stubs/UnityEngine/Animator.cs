// Stand-in for Unity's Animator (Unity engine): Animator, AnimatorStateInfo, RuntimeAnimatorController,
// AnimationClip, AnimationEvent and the enums the game sets. There are no animation assets, so a
// controller is plain data that a view builder writes in C#:
//
//   AnimatorController: parameters with defaults (bool, float, int, trigger), states, a default state
//   and transitions.
//   - A state plays one clip: a name (the state's name unless given), a length in seconds, a loop flag
//     and events (time in seconds, function name, optional string parameter). A state may take its
//     speed from a float parameter (Unity's speed multiplier).
//   - The default state is the first one added, unless Default(name) says otherwise.
//   - A transition goes from a state, or from any state (AnimatorController.AnyState), to a state, when
//     all its conditions hold: If(name) (bool true, or trigger set), IfNot(name) (bool false),
//     Greater(name, x) and Less(name, x) (float or int). A transition without conditions leaves its
//     state when the clip has run once (normalizedTime >= 1). Triggers stay set until a transition
//     uses them or ResetTrigger clears them. A transition from any state does not re-enter the playing
//     state unless one of its conditions is a trigger. Transitions are instant.
//
//   var dialog = new AnimatorController()
//       .Bool("IsOpen", true)
//       .State("Open", 0.2f)
//       .State("Close", 0.2f)
//       .Transition("Open", "Close", AnimatorCondition.IfNot("IsOpen"))
//       .Transition("Close", "Open", AnimatorCondition.If("IsOpen"));
//   var turret = new AnimatorController()
//       .Trigger("Attack").Trigger("Stand").Trigger("Idle").Float("ShootSpeed", 1f)
//       .State("idle", 1f, loop: true)
//       .State("stand", 0.5f)
//       .State("attack", 0.5f, speedParameter: "ShootSpeed").Event(0.25f, "OnShootEvent")
//       .Transition(AnimatorController.AnyState, "attack", AnimatorCondition.If("Attack"))
//       .Transition(AnimatorController.AnyState, "stand", AnimatorCondition.If("Stand"))
//       .Transition(AnimatorController.AnyState, "idle", AnimatorCondition.If("Idle"))
//       .Transition("stand", "idle")
//       .Transition("attack", "idle");
//
// Each frame the Animator (in its Update) first takes at most one transition (from any state first,
// then from the playing state, in the order they were added), then advances the playing state by the
// frame's time (unscaled with AnimatorUpdateMode.UnscaledTime) times speed and the state's speed, and
// sends each clip event passed on the way to its own GameObject with SendMessage. On enable, and when
// the controller changes, the parameters go back to their defaults and the default state starts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    /// <summary>A call that a clip makes at a time: the function is sent by name to the Animator's object.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    /// <summary>A clip without curves: a name, a length in seconds, a loop flag and events.</summary>
    public class AnimationClip : Object
    {
        public float length { get; private set; }
        public bool isLooping { get; private set; }
        public List<AnimationEvent> events = new List<AnimationEvent>();

        public AnimationClip()
        {
        }

        public AnimationClip(string name, float length, bool loop)
        {
            this.name = name;
            this.length = length;
            isLooping = loop;
        }
    }

    /// <summary>The base of controllers an Animator plays.</summary>
    public class RuntimeAnimatorController : Object
    {
        public virtual AnimationClip[] animationClips
        {
            get { return new AnimationClip[0]; }
        }
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
    }

    /// <summary>A state: its name, its clip, and the float parameter that scales its speed (if any).</summary>
    public class AnimatorState
    {
        public string name;
        public AnimationClip motion;
        public float speed = 1f;
        public string speedParameter;
    }

    public enum AnimatorConditionMode
    {
        If = 1,
        IfNot = 2,
        Greater = 3,
        Less = 4
    }

    /// <summary>One test on a parameter; a transition is taken when all of its conditions hold.</summary>
    public class AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public string parameter;
        public float threshold;

        /// <summary>The bool is true, or the trigger is set.</summary>
        public static AnimatorCondition If(string parameter)
        {
            return new AnimatorCondition { mode = AnimatorConditionMode.If, parameter = parameter };
        }

        /// <summary>The bool is false.</summary>
        public static AnimatorCondition IfNot(string parameter)
        {
            return new AnimatorCondition { mode = AnimatorConditionMode.IfNot, parameter = parameter };
        }

        /// <summary>The float or int is greater than threshold.</summary>
        public static AnimatorCondition Greater(string parameter, float threshold)
        {
            return new AnimatorCondition { mode = AnimatorConditionMode.Greater, parameter = parameter, threshold = threshold };
        }

        /// <summary>The float or int is less than threshold.</summary>
        public static AnimatorCondition Less(string parameter, float threshold)
        {
            return new AnimatorCondition { mode = AnimatorConditionMode.Less, parameter = parameter, threshold = threshold };
        }
    }

    public class AnimatorTransition
    {
        /// <summary>The source state's name, or AnimatorController.AnyState.</summary>
        public string from;
        public string to;
        public List<AnimatorCondition> conditions = new List<AnimatorCondition>();
    }

    /// <summary>A controller as plain data, with a fluent way to write it (see the top of this file).</summary>
    public class AnimatorController : RuntimeAnimatorController
    {
        /// <summary>The source of transitions that can start from any state.</summary>
        public const string AnyState = "Any State";

        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<AnimatorState> states = new List<AnimatorState>();
        public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
        public string defaultState;

        public override AnimationClip[] animationClips
        {
            get
            {
                var clips = new List<AnimationClip>();
                foreach (AnimatorState s in states)
                {
                    if (s.motion != null && !clips.Contains(s.motion))
                    {
                        clips.Add(s.motion);
                    }
                }
                return clips.ToArray();
            }
        }

        public AnimatorController Bool(string name, bool defaultValue = false)
        {
            parameters.Add(new AnimatorControllerParameter { name = name, type = AnimatorControllerParameterType.Bool, defaultBool = defaultValue });
            return this;
        }

        public AnimatorController Float(string name, float defaultValue = 0f)
        {
            parameters.Add(new AnimatorControllerParameter { name = name, type = AnimatorControllerParameterType.Float, defaultFloat = defaultValue });
            return this;
        }

        public AnimatorController Int(string name, int defaultValue = 0)
        {
            parameters.Add(new AnimatorControllerParameter { name = name, type = AnimatorControllerParameterType.Int, defaultInt = defaultValue });
            return this;
        }

        public AnimatorController Trigger(string name)
        {
            parameters.Add(new AnimatorControllerParameter { name = name, type = AnimatorControllerParameterType.Trigger });
            return this;
        }

        /// <summary>
        /// Adds a state playing a clip of length seconds (named clip, or after the state). The first state
        /// added is the default one. speedParameter names a float parameter that multiplies its speed.
        /// </summary>
        public AnimatorController State(string name, float length, bool loop = false, string clip = null, string speedParameter = null)
        {
            states.Add(new AnimatorState
            {
                name = name,
                motion = new AnimationClip(clip ?? name, length, loop),
                speedParameter = speedParameter
            });
            if (defaultState == null)
            {
                defaultState = name;
            }
            return this;
        }

        /// <summary>Adds an event at time seconds to the clip of the state added last.</summary>
        public AnimatorController Event(float time, string functionName, string stringParameter = null)
        {
            states[states.Count - 1].motion.events.Add(new AnimationEvent { time = time, functionName = functionName, stringParameter = stringParameter });
            return this;
        }

        public AnimatorController Default(string state)
        {
            defaultState = state;
            return this;
        }

        /// <summary>Adds a transition from a state (or AnyState) to a state, taken when all conditions hold.</summary>
        public AnimatorController Transition(string from, string to, params AnimatorCondition[] conditions)
        {
            transitions.Add(new AnimatorTransition { from = from, to = to, conditions = new List<AnimatorCondition>(conditions) });
            return this;
        }

        internal AnimatorState FindState(string name)
        {
            return states.Find(s => s.name == name);
        }

        internal AnimatorControllerParameter FindParameter(int hash)
        {
            return parameters.Find(p => Animator.StringToHash(p.name) == hash);
        }
    }

    /// <summary>What the Animator is playing on a layer.</summary>
    public struct AnimatorStateInfo
    {
        internal string name;

        public int shortNameHash { get; internal set; }

        /// <summary>Time in the state over the clip's length: 1 at the end of the first play; it keeps growing.</summary>
        public float normalizedTime { get; internal set; }

        /// <summary>The clip's length in seconds.</summary>
        public float length { get; internal set; }

        public bool loop { get; internal set; }

        public bool IsName(string name)
        {
            return this.name != null && (name == this.name || name == "Base Layer." + this.name);
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController _controller;
        [SerializeField] private AnimatorUpdateMode _updateMode;
        [SerializeField] private AnimatorCullingMode _cullingMode;
        [SerializeField] private float _speed = 1f;

        private static readonly Dictionary<string, int> Hashes = new Dictionary<string, int>();

        [NonSerialized] private AnimatorController _playing;
        [NonSerialized] private readonly Dictionary<string, float> _values = new Dictionary<string, float>();
        [NonSerialized] private AnimatorState _state;
        [NonSerialized] private float _time;
        /// <summary>Whether events at the state's very start are still to be sent.</summary>
        [NonSerialized] private bool _atStart;
        [NonSerialized] private HashSet<string> _warned;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set
            {
                _controller = value;
                _playing = null;
            }
        }

        public AnimatorUpdateMode updateMode
        {
            get { return _updateMode; }
            set { _updateMode = value; }
        }

        /// <summary>Held only: nothing is drawn, so nothing is culled.</summary>
        public AnimatorCullingMode cullingMode
        {
            get { return _cullingMode; }
            set { _cullingMode = value; }
        }

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        /// <summary>A stable id for a parameter or state name (the same name always gives the same id).</summary>
        public static int StringToHash(string name)
        {
            name = name ?? "";
            if (!Hashes.TryGetValue(name, out int hash))
            {
                unchecked
                {
                    hash = (int)2166136261;
                    foreach (char c in name)
                    {
                        hash = (hash ^ c) * 16777619;
                    }
                }
                Hashes[name] = hash;
            }
            return hash;
        }

        public bool GetBool(string name)
        {
            return Get(name) != 0f;
        }

        public bool GetBool(int id)
        {
            return GetBool(NameOf(id));
        }

        public float GetFloat(string name)
        {
            return Get(name);
        }

        public float GetFloat(int id)
        {
            return GetFloat(NameOf(id));
        }

        public void SetBool(string name, bool value)
        {
            Set(name, value ? 1f : 0f);
        }

        public void SetBool(int id, bool value)
        {
            SetBool(NameOf(id), value);
        }

        public void SetFloat(string name, float value)
        {
            Set(name, value);
        }

        public void SetFloat(int id, float value)
        {
            SetFloat(NameOf(id), value);
        }

        public void SetInteger(string name, int value)
        {
            Set(name, value);
        }

        public void SetInteger(int id, int value)
        {
            SetInteger(NameOf(id), value);
        }

        public void SetTrigger(string name)
        {
            Set(name, 1f);
        }

        public void SetTrigger(int id)
        {
            SetTrigger(NameOf(id));
        }

        public void ResetTrigger(string name)
        {
            Set(name, 0f);
        }

        public void ResetTrigger(int id)
        {
            ResetTrigger(NameOf(id));
        }

        /// <summary>Whether the controller has a state whose name hashes to stateID.</summary>
        public bool HasState(int layerIndex, int stateID)
        {
            return _controller is AnimatorController c && c.states.Exists(s => StringToHash(s.name) == stateID);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Prepare();
            if (_state == null)
            {
                return new AnimatorStateInfo();
            }
            float length = _state.motion != null ? _state.motion.length : 0f;
            return new AnimatorStateInfo
            {
                name = _state.name,
                shortNameHash = StringToHash(_state.name),
                normalizedTime = length > 0f ? _time / length : 1f,
                length = length,
                loop = _state.motion != null && _state.motion.isLooping
            };
        }

        private void OnEnable()
        {
            _playing = null;
            Prepare();
        }

        private void Update()
        {
            Prepare();
            if (_playing == null || _state == null)
            {
                return;
            }
            TakeTransition();
            float dt = _updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            float stateSpeed = _state.speed * (_state.speedParameter != null ? GetFloat(_state.speedParameter) : 1f);
            float step = dt * _speed * stateSpeed;
            if (step <= 0f)
            {
                return;
            }
            float from = _time;
            bool atStart = _atStart;
            _time += step;
            _atStart = false;
            SendEvents(_state, from, _time, atStart);
        }

        /// <summary>Resets the parameters and starts the default state when the controller is new to this run.</summary>
        private void Prepare()
        {
            var controller = _controller as AnimatorController;
            if (ReferenceEquals(controller, _playing) && (controller == null || _state != null || controller.states.Count == 0))
            {
                return;
            }
            _playing = controller;
            _values.Clear();
            _state = null;
            if (controller == null)
            {
                return;
            }
            foreach (AnimatorControllerParameter p in controller.parameters)
            {
                _values[p.name] = p.type == AnimatorControllerParameterType.Bool ? (p.defaultBool ? 1f : 0f)
                    : p.type == AnimatorControllerParameterType.Int ? p.defaultInt
                    : p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
                    : 0f;
            }
            Enter(controller.FindState(controller.defaultState) ?? (controller.states.Count > 0 ? controller.states[0] : null));
        }

        private void Enter(AnimatorState state)
        {
            _state = state;
            _time = 0f;
            _atStart = true;
        }

        private void TakeTransition()
        {
            foreach (bool fromAny in new[] { true, false })
            {
                foreach (AnimatorTransition t in _playing.transitions)
                {
                    bool any = t.from == AnimatorController.AnyState;
                    if (any != fromAny || !any && t.from != _state.name || !Holds(t, any))
                    {
                        continue;
                    }
                    AnimatorState target = _playing.FindState(t.to);
                    if (target == null)
                    {
                        continue;
                    }
                    foreach (AnimatorCondition c in t.conditions)
                    {
                        if (IsTrigger(c.parameter))
                        {
                            _values[c.parameter] = 0f;
                        }
                    }
                    Enter(target);
                    return;
                }
            }
        }

        private bool Holds(AnimatorTransition t, bool fromAny)
        {
            if (t.conditions.Count == 0)
            {
                float length = _state.motion != null ? _state.motion.length : 0f;
                return !fromAny && (length <= 0f || _time >= length);
            }
            bool usesTrigger = false;
            foreach (AnimatorCondition c in t.conditions)
            {
                _values.TryGetValue(c.parameter ?? "", out float v);
                usesTrigger |= IsTrigger(c.parameter);
                bool ok = c.mode == AnimatorConditionMode.If ? v != 0f
                    : c.mode == AnimatorConditionMode.IfNot ? v == 0f
                    : c.mode == AnimatorConditionMode.Greater ? v > c.threshold
                    : v < c.threshold;
                if (!ok)
                {
                    return false;
                }
            }
            return !fromAny || usesTrigger || t.to != _state.name;
        }

        private bool IsTrigger(string parameter)
        {
            AnimatorControllerParameter p = _playing.parameters.Find(x => x.name == parameter);
            return p != null && p.type == AnimatorControllerParameterType.Trigger;
        }

        /// <summary>Sends the events of the state's clip whose times lie in (from, to] ([from, to] at the start).</summary>
        private void SendEvents(AnimatorState state, float from, float to, bool atStart)
        {
            AnimationClip clip = state.motion;
            if (clip == null || clip.events.Count == 0)
            {
                return;
            }
            float length = clip.length;
            int lastCycle = clip.isLooping && length > 0f ? Math.Min((int)(to / length), (int)(from / length) + 100) : 0;
            int firstCycle = clip.isLooping && length > 0f ? (int)(from / length) : 0;
            for (int cycle = firstCycle; cycle <= lastCycle; cycle++)
            {
                foreach (AnimationEvent e in clip.events.ToArray())
                {
                    float at = cycle * length + e.time;
                    bool passed = at <= to && (at > from || atStart && at == from);
                    if (!passed)
                    {
                        continue;
                    }
                    gameObject.SendMessage(e.functionName, e.stringParameter);
                    if (_state != state || destroyed || !isActiveAndEnabled)
                    {
                        return;
                    }
                }
            }
        }

        private string NameOf(int id)
        {
            AnimatorControllerParameter p = (_controller as AnimatorController)?.FindParameter(id);
            if (p != null)
            {
                return p.name;
            }
            foreach (KeyValuePair<string, int> pair in Hashes)
            {
                if (pair.Value == id)
                {
                    return pair.Key;
                }
            }
            return "#" + id;
        }

        private float Get(string name)
        {
            Prepare();
            if (_playing == null)
            {
                return 0f;
            }
            if (!_values.TryGetValue(name, out float v))
            {
                Warn(name);
            }
            return v;
        }

        private void Set(string name, float value)
        {
            Prepare();
            if (_playing == null)
            {
                return;
            }
            if (!_values.ContainsKey(name))
            {
                Warn(name);
                return;
            }
            _values[name] = value;
        }

        /// <summary>Says once per name that the controller lacks the parameter, as Unity warns.</summary>
        private void Warn(string name)
        {
            _warned = _warned ?? new HashSet<string>();
            if (_warned.Add(name))
            {
                Debug.LogWarning("Animator on '" + gameObject.name + "': parameter '" + name + "' does not exist.");
            }
        }
    }
}
