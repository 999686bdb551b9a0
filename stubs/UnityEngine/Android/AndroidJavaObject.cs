// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass (Unity engine): calls go to stubs/Android.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Marks a static class of stubs/Android as the stand-in for the Java class of the same full name
    /// (its C# namespace is the Java package): calls on that Java class run its public static methods
    /// of the same name and argument count, and GetStatic reads its static fields and properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class JavaClassAttribute : Attribute
    {
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Dispatch(_className, methodName, args, typeof(void));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)Dispatch(_className, methodName, args, typeof(T));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Dispatch(_className, methodName, args, typeof(void));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)Dispatch(_className, methodName, args, typeof(T));
        }

        public T GetStatic<T>(string fieldName)
        {
            Type standIn = StandIn(_className);
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public;
            FieldInfo field = standIn?.GetField(fieldName, flags);
            PropertyInfo property = standIn?.GetProperty(fieldName, flags);
            if (field == null && property == null)
            {
                Debug.Log("[android] no stand-in for " + _className + "." + fieldName);
                return default(T);
            }
            return (T)ConvertTo(field != null ? field.GetValue(null) : property.GetValue(null), typeof(T));
        }

        /// <summary>There is no Java object behind it.</summary>
        public IntPtr GetRawClass()
        {
            return IntPtr.Zero;
        }

        public IntPtr GetRawObject()
        {
            return IntPtr.Zero;
        }

        public void Dispose()
        {
        }

        /// <summary>The stand-in of a Java class, or null.</summary>
        private static Type StandIn(string className)
        {
            Type t = typeof(AndroidJavaObject).Assembly.GetType(className);
            return t != null && t.IsDefined(typeof(JavaClassAttribute), false) ? t : null;
        }

        /// <summary>
        /// Runs the stand-in's method; an unknown class or method is logged and answers the default
        /// value of the asked type.
        /// </summary>
        private static object Dispatch(string className, string methodName, object[] args, Type result)
        {
            args = args ?? new object[0];
            Type standIn = StandIn(className);
            MethodInfo method = null;
            if (standIn != null)
            {
                foreach (MethodInfo m in standIn.GetMethods(BindingFlags.Static | BindingFlags.Public))
                {
                    if (m.Name == methodName && m.GetParameters().Length == args.Length)
                    {
                        method = m;
                        break;
                    }
                }
            }
            if (method == null)
            {
                Debug.Log("[android] no stand-in for " + className + "." + methodName);
                return ConvertTo(null, result);
            }
            ParameterInfo[] ps = method.GetParameters();
            var values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = ConvertTo(args[i], ps[i].ParameterType);
            }
            return ConvertTo(method.Invoke(null, values), result);
        }

        private static object ConvertTo(object value, Type type)
        {
            if (type == typeof(void))
            {
                return null;
            }
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return type.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
