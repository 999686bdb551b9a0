// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
        }

        public Transform transform
        {
            get { return gameObjectRef.transformRef; }
        }

        public override string name
        {
            get { return gameObjectRef.name; }
            set { gameObjectRef.name = value; }
        }

        public string tag
        {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return gameObjectRef.tag == value;
        }

        public T GetComponent<T>()
        {
            return gameObjectRef.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObjectRef.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObjectRef.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObjectRef.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectRef.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObjectRef.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] private bool _enabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        /// <summary>Whether OnEnable was the last of OnEnable/OnDisable it was sent.</summary>
        [NonSerialized] internal bool enabledSent;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    PlayerLoop.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObjectRef.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Only the IEnumerator form exists here; Unity also starts a coroutine by method name.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObjectRef.Live)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        /// <summary>
        /// Only a Coroutine is accepted here; Unity also stops one by its IEnumerator or by method
        /// name.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                co.Stop();
            }
        }

        /// <summary>Calls the method by name after time seconds of game time, even while inactive.</summary>
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.ScheduleInvoke(this, methodName, time);
        }

        /// <summary>
        /// Only the form with no argument exists here, where Unity also cancels by method name.
        /// </summary>
        public void CancelInvoke()
        {
            PlayerLoop.CancelInvoke(this, null);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
