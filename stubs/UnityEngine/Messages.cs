// Part of the Unity engine stand-in: sends Unity's messages (Awake, Update, SendMessage, Invoke...)
// by name to the most-derived method of that name, private ones too.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, bool), MethodInfo> Cache = new Dictionary<(Type, string, bool), MethodInfo>();

        private static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (Cache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo none = null;
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsAbstract || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == 1 && withArg)
                    {
                        found = m;
                    }
                    else if (count == 0)
                    {
                        none = m;
                    }
                }
                found = found ?? none;
            }
            Cache[key] = found;
            return found;
        }

        /// <summary>
        /// Calls the message on the behaviour if it has it, and says whether it had; an exception is
        /// logged, as Unity does.
        /// </summary>
        public static bool Send(Behaviour target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }
    }
}
