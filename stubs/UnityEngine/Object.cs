// Stand-in for UnityEngine.Object (Unity engine): names, Unity's null for destroyed objects,
// Instantiate, Destroy and the object queries the game calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        [System.NonSerialized] private readonly int _id = ++_nextId;
        [System.NonSerialized] internal bool destroyed;
        [System.NonSerialized] private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int GetInstanceID()
        {
            return _id;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        /// <summary>
        /// Gives the short type name, as "Player (Transform)"; Unity gives the full one, as "Player
        /// (UnityEngine.Transform)".
        /// </summary>
        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Serialization.Clone(original, null, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Serialization.Clone(original, parent, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Serialization.Clone(original, null, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Serialization.Clone(original, parent, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Serialization.Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Serialization.Clone(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Serialization.Clone(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Serialization.Clone(original, parent, position, rotation);
        }

        /// <summary>Destroys the object at the end of the frame, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj)
            {
                PlayerLoop.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                PlayerLoop.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                // For a child object this stub marks its root; Unity only marks root objects and
                // warns about a child without marking anything.
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in Find<T>())
            {
                return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(Find<T>()).ToArray();
        }

        private static IEnumerable<T> Find<T>() where T : Object
        {
            foreach (GameObject go in PlayerLoop.AllObjects(false))
            {
                if (go is T g)
                {
                    yield return g;
                }
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed)
                    {
                        yield return t;
                    }
                }
            }
        }
    }
}
