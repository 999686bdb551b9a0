// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, tags and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfValue = true;
        /// <summary>True once the object is part of the running scene (a prefab template never is).</summary>
        internal bool inScene;
        /// <summary>Set by DontDestroyOnLoad on a root object.</summary>
        internal bool keepOnLoad;

        /// <summary>
        /// Any string can be stored as the tag here, whereas Unity throws when a tag that is not
        /// defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, whereas Unity rejects a layer outside 0 to 31 with an
        /// error and leaves the layer unchanged.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transformRef = rect ? new RectTransform() : new Transform();
            transformRef.gameObjectRef = this;
            this.components.Add(transformRef);
            PlayerLoop.Created(this);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        public Transform transform
        {
            get { return transformRef; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transformRef.parentRef;
                return activeSelfValue && (p == null || p.gameObjectRef.activeInHierarchy);
            }
        }

        /// <summary>Active in the running scene: lifecycle messages reach its behaviours.</summary>
        internal bool Live
        {
            get { return inScene && !destroyed && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool was = Live;
            activeSelfValue = value;
            PlayerLoop.ActivationChanged(this, was);
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine.UI") || type == typeof(Canvas))
            {
                transformRef.MakeRect();
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObjectRef = this;
            components.Add(c);
            PlayerLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeSelfValue)
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transformRef.children.ToArray())
            {
                Collect(child.gameObjectRef, includeInactive, list);
            }
        }

        /// <summary>
        /// Objects are searched whether or not they are active here, whereas Unity's
        /// GetComponentInParent by default returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                T found = t.gameObjectRef.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>Calls the method of that name on every behaviour of this object, as Unity does.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && !c.destroyed)
                {
                    Messages.Send(b, methodName, value);
                }
            }
        }

        /// <summary>The active object with that name, or whose path ends with it ("a/b").</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.AllObjects(false))
            {
                if (go.name == name || name.Contains("/") && go.transformRef.Path.EndsWith("/" + name))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, as any unmatched tag does, whereas Unity
        /// throws a UnityException for an undefined, empty or null tag.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoop.AllObjects(false))
            {
                if (go.tag == tag)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
