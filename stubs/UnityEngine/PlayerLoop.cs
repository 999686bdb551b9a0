// Part of the Unity engine stand-in: the player loop that the host drives. It keeps the scene's
// objects, sends the lifecycle messages, steps coroutines, Invoke and Destroy, loads scenes and quits.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Each frame is 1/30 s of real time.</summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>Raised once a frame after Update and the coroutines, before LateUpdate.</summary>
        public static event Action Tick;

        internal static bool quitRequested;
        private static readonly List<GameObject> Roots = new List<GameObject>();
        private static List<GameObject> _building;
        private static readonly List<KeyValuePair<Object, float>> Destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Tuple<MonoBehaviour, string, float>> Invokes = new List<Tuple<MonoBehaviour, string, float>>();
        private static string _pendingScene;
        private static SceneManagement.SceneLoad _pendingAsync;

        /// <summary>True once the game has quit.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>A setting from the environment (GAME_SERVER, GAME_DATA, GAME_SEED).</summary>
        public static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>Builds the first scene, as the phone does when the app starts.</summary>
        public static void Start(string firstScene)
        {
            BuildScene(firstScene);
        }

        public static void RunFrame()
        {
            // Every frame advances the clocks by exactly FrameTime, whatever real time passed,
            // where Unity measures the real time between frames; with timeScale 0.5, deltaTime is
            // 1/60, so Time.time climbs 1/60 a frame while unscaledTime climbs 1/30.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            RunInvokes();
            foreach (Behaviour b in LiveBehaviours())
            {
                if (!b.started && b.enabledSent)
                {
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            }
            Broadcast("Update", null, true);
            StepCoroutines(false);
            Tick?.Invoke();
            Broadcast("LateUpdate", null, true);
            GUI.BeginPass();
            // OnGUI is sent once a frame here, inside one GUI pass, whereas Unity calls it several
            // times a frame: once for layout and once for each GUI event, such as a repaint or an
            // input event.
            Broadcast("OnGUI", null, true);
            GUI.EndPass();
            StepCoroutines(true);
            RunDestroys();
            if (_pendingAsync != null && _pendingAsync.allowSceneActivation)
            {
                _pendingScene = _pendingAsync.scene;
            }
            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                _pendingScene = null;
                LoadNow(scene);
            }
            if (quitRequested && !HasQuit)
            {
                Broadcast("OnApplicationQuit", null, false);
                HasQuit = true;
            }
        }

        /// <summary>Sends a message to every live, enabled behaviour (OnApplicationPause, OnApplicationQuit ...).</summary>
        public static void Broadcast(string message, object arg)
        {
            Broadcast(message, arg, false);
        }

        private static void Broadcast(string message, object arg, bool startedOnly)
        {
            foreach (Behaviour b in LiveBehaviours())
            {
                if (!b.destroyed && b.enabledSent && (b.started || !startedOnly))
                {
                    Messages.Send(b, message, arg);
                }
            }
        }

        /// <summary>Every object of the running scene, depth first; only active ones unless asked.</summary>
        public static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            var stack = new Stack<GameObject>();
            for (int i = Roots.Count - 1; i >= 0; i--)
            {
                stack.Push(Roots[i]);
            }
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (go.destroyed || !includeInactive && !go.activeSelf)
                {
                    continue;
                }
                yield return go;
                List<Transform> children = go.transformRef.children;
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    stack.Push(children[i].gameObjectRef);
                }
            }
        }

        private static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in AllObjects(false))
            {
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b && b.enabled)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b is MonoBehaviour mb)
                {
                    foreach (Coroutine co in mb.coroutines.ToArray())
                    {
                        if (co.AtEndOfFrame == endOfFrame && co.lastFrame != Time.frameCount)
                        {
                            co.Step();
                        }
                    }
                }
            }
        }

        internal static void Created(GameObject go)
        {
            if (_building != null)
            {
                _building.Add(go);
            }
            else
            {
                go.inScene = true;
                Roots.Add(go);
            }
        }

        /// <summary>Runs a view's construction with the lifecycle held, as Unity loads a scene or prefab
        /// before it sends Awake; returns the root objects made.</summary>
        internal static List<GameObject> Building(Action build)
        {
            List<GameObject> outer = _building;
            _building = new List<GameObject>();
            try
            {
                build();
                return _building.FindAll(g => g.transformRef.parentRef == null);
            }
            finally
            {
                _building = outer;
            }
        }

        internal static bool IsBuilding
        {
            get { return _building != null; }
        }

        /// <summary>Puts a built root into the running scene and wakes it.</summary>
        internal static void GoLive(GameObject root)
        {
            if (_building != null)
            {
                _building.Add(root);
                return;
            }
            SetInScene(root, true);
            Roots.Add(root);
            RefreshTree(root);
        }

        private static void SetInScene(GameObject go, bool value)
        {
            go.inScene = value;
            foreach (Transform child in go.transformRef.children)
            {
                SetInScene(child.gameObjectRef, value);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b)
            {
                Refresh(b);
            }
        }

        /// <summary>Sends Awake, OnEnable or OnDisable as the behaviour's state now asks.</summary>
        internal static void Refresh(Behaviour b)
        {
            bool live = !b.destroyed && b.gameObjectRef.Live;
            if (live && !b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
                live = !b.destroyed && b.gameObjectRef.Live;
            }
            if (live && b.enabled && !b.enabledSent)
            {
                b.enabledSent = true;
                Messages.Send(b, "OnEnable");
            }
            else if (!(live && b.enabled) && b.enabledSent)
            {
                b.enabledSent = false;
                Messages.Send(b, "OnDisable");
            }
            if (!live && b is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
            }
        }

        private static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Refresh(b);
                }
            }
            foreach (Transform child in go.transformRef.children.ToArray())
            {
                RefreshTree(child.gameObjectRef);
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasLive)
        {
            if (go.Live != wasLive)
            {
                RefreshTree(go);
            }
        }

        internal static void Detach(Transform t)
        {
            if (t.parentRef != null)
            {
                t.parentRef.children.Remove(t);
            }
            else
            {
                Roots.Remove(t.gameObjectRef);
            }
        }

        internal static void Attached(Transform t, bool wasLive)
        {
            GameObject go = t.gameObjectRef;
            bool inScene = t.parentRef != null ? t.parentRef.gameObjectRef.inScene : go.inScene;
            SetInScene(go, inScene);
            if (t.parentRef == null && inScene)
            {
                Roots.Add(go);
            }
            ActivationChanged(go, wasLive);
        }

        internal static void ScheduleInvoke(MonoBehaviour target, string method, float time)
        {
            Invokes.Add(Tuple.Create(target, method, Time.time + time));
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            Invokes.RemoveAll(i => i.Item1 == target && (method == null || i.Item2 == method));
        }

        private static void RunInvokes()
        {
            foreach (Tuple<MonoBehaviour, string, float> i in Invokes.ToArray())
            {
                if (Time.time >= i.Item3 && Invokes.Remove(i) && i.Item1)
                {
                    Messages.Send(i.Item1, i.Item2);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> d in Destroys.ToArray())
            {
                if (Time.time >= d.Value)
                {
                    Destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    Detach(go.transformRef);
                    DestroyTree(go);
                    break;
                // Destroying a Transform does nothing and reports nothing in this stub, while
                // Unity logs an error and keeps the component.
                case Transform _:
                    break;
                case Component c:
                    Retire(c);
                    c.gameObjectRef.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        /// <summary>Children first, so that nested panels restore what they saved in the reverse order of opening.</summary>
        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transformRef.children.ToArray())
            {
                DestroyTree(child.gameObjectRef);
            }
            foreach (Component c in go.components.ToArray())
            {
                Retire(c);
            }
            go.destroyed = true;
        }

        private static void Retire(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enabledSent)
                {
                    b.enabledSent = false;
                    Messages.Send(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Messages.Send(b, "OnDestroy");
                }
                if (b is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    CancelInvoke(mb, null);
                }
            }
            c.destroyed = true;
        }

        internal static void RequestScene(string name)
        {
            _pendingScene = name;
        }

        internal static void RequestScene(SceneManagement.SceneLoad load)
        {
            _pendingAsync = load;
        }

        /// <summary>Destroys every root not kept by DontDestroyOnLoad, then builds the scene.</summary>
        private static void LoadNow(string name)
        {
            foreach (GameObject root in Roots.ToArray())
            {
                if (!root.keepOnLoad)
                {
                    DestroyNow(root);
                }
            }
            if (_pendingAsync != null && _pendingAsync.scene == name)
            {
                _pendingAsync.isDoneValue = true;
                _pendingAsync = null;
            }
            BuildScene(name);
        }

        private static void BuildScene(string name)
        {
            SceneBuilder builder = Views.Scene(name);
            if (builder == null)
            {
                // An unknown scene only gives a warning here, where Unity logs an error. When this
                // comes from a scene change, LoadNow has already destroyed the old roots, whereas
                // Unity keeps the current scene when a load fails.
                Debug.LogWarning("Scene '" + name + "' couldn't be loaded: no builder makes it.");
                return;
            }
            SceneManagement.SceneManager.activeName = name;
            foreach (GameObject root in Building(builder.Build))
            {
                GoLive(root);
            }
        }
    }
}
