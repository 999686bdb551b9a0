// Stand-in for UnityEngine.Resources (Unity engine): prefabs come from the game's prefab builders,
// data assets from Resources/<path>.json beside the build output; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Type type = systemTypeInstance;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Views.Prefab(path);
                return prefab == null || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            bool isFile = File.Exists(file);
            string name = System.IO.Path.GetFileName(path);
            // An asset file is one object, whatever type it is asked as (a GameItem list and a
            // ConsumableItem dictionary name the same item), of the type its "$type" names.
            string key = isFile ? path : type.FullName + ":" + path;
            if (Assets.TryGetValue(key, out Object asset))
            {
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            if (isFile)
            {
                string text = File.ReadAllText(file);
                Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(text);
                string declared = (string)json["$type"];
                // Unity keeps an asset's name with it (m_Name); the file's name stands in where there is none.
                name = (string)json["m_Name"] ?? name;
                if (declared != null)
                {
                    type = Type.GetType(declared, true);
                }
                asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
                Assets[key] = asset;
                JsonConvert.PopulateObject(text, asset, Serialization.Json);
            }
            else if (!typeof(ScriptableObject).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                asset = (Object)Activator.CreateInstance(type);
                Assets[key] = asset;
            }
            if (asset != null)
            {
                asset.name = name;
            }
            return asset;
        }
    }
}
