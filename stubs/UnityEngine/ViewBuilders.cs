// Part of the Unity engine stand-in: the game's scenes and prefabs are written as code, one builder
// each, found by the name it declares (a scene name, or a prefab's Resources path).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Makes the root objects of one scene that the code loads by name.</summary>
    public abstract class SceneBuilder
    {
        public abstract string Name { get; }

        public abstract void Build();
    }

    /// <summary>Makes one prefab that the code loads by Resources path, or that a data asset names.</summary>
    public abstract class PrefabBuilder
    {
        public abstract string Name { get; }

        public abstract GameObject Build();
    }

    internal static class Views
    {
        private static Dictionary<string, SceneBuilder> _scenes;
        private static Dictionary<string, PrefabBuilder> _prefabs;
        private static readonly Dictionary<string, GameObject> Templates = new Dictionary<string, GameObject>();

        private static void Scan()
        {
            if (_scenes != null)
            {
                return;
            }
            _scenes = new Dictionary<string, SceneBuilder>();
            _prefabs = new Dictionary<string, PrefabBuilder>();
            try
            {
                Assembly.Load("Game");
            }
            catch (Exception)
            {
                // Only the engine is loaded: there are no views.
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (Type t in types)
                {
                    if (t.IsAbstract)
                    {
                        continue;
                    }
                    if (typeof(SceneBuilder).IsAssignableFrom(t))
                    {
                        var b = (SceneBuilder)Activator.CreateInstance(t);
                        _scenes[b.Name] = b;
                    }
                    else if (typeof(PrefabBuilder).IsAssignableFrom(t))
                    {
                        var b = (PrefabBuilder)Activator.CreateInstance(t);
                        _prefabs[b.Name] = b;
                    }
                }
            }
        }

        public static SceneBuilder Scene(string name)
        {
            Scan();
            return _scenes.TryGetValue(name, out SceneBuilder b) ? b : null;
        }

        /// <summary>The prefab's template: built once, kept outside the scene, never woken.</summary>
        public static GameObject Prefab(string path)
        {
            Scan();
            if (Templates.TryGetValue(path, out GameObject template))
            {
                return template;
            }
            if (!_prefabs.TryGetValue(path, out PrefabBuilder builder))
            {
                return null;
            }
            PlayerLoop.Building(() => template = builder.Build());
            Templates[path] = template;
            return template;
        }
    }
}
