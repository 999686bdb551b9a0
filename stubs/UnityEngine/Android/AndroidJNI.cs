// Stand-in for UnityEngine.AndroidJNI, AndroidJNIHelper and jvalue (Unity engine): no Java side to reach.
using System;

namespace UnityEngine
{
#pragma warning disable CS8981 // Unity's own lower-case name
    public struct jvalue
    {
    }
#pragma warning restore CS8981

    public static class AndroidJNI
    {
        /// <summary>
        /// Gives IntPtr.Zero here, unlike Unity, which calls the Java method.
        /// </summary>
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            return IntPtr.Zero;
        }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            return IntPtr.Zero;
        }

        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            return new jvalue[args.Length];
        }
    }
}
