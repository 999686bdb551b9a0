// Stand-in for Sirenix.Utilities (Odin): the global config base and its attribute, and AppendWith.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sirenix.Utilities
{
    /// <summary>A plain data-asset base (the game loads its configs itself, with Resources.Load).</summary>
    public abstract class GlobalConfig<T> : ScriptableObject where T : GlobalConfig<T>
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class GlobalConfigAttribute : Attribute
    {
        public bool UseAsset { get; set; }

        public GlobalConfigAttribute(string assetPath)
        {
        }
    }

    public static class LinqExtensions
    {
        /// <summary>The source followed by the appended items.</summary>
        public static IEnumerable<T> AppendWith<T>(this IEnumerable<T> source, IEnumerable<T> append)
        {
            return source.Concat(append);
        }
    }
}
