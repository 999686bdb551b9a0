// Part of the Unity engine stand-in: Unity's serialization as the game meets it. Instantiate copies
// a hierarchy and each component's serialized fields (references inside the copy point at the
// copies); data assets are read from JSON into the same fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, List<FieldInfo>> FieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// The fields Unity keeps: public or [SerializeField] ones, not [NonSerialized], not readonly.
        /// The stand-ins' own types keep all their instance fields, as their native state would be.
        /// </summary>
        internal static List<FieldInfo> Fields(Type type)
        {
            if (FieldCache.TryGetValue(type, out List<FieldInfo> list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute)) && !stub)
                    {
                        continue;
                    }
                    if (stub || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            FieldCache[type] = list;
            return list;
        }

        /// <summary>Instantiate: a copy of a GameObject (with its hierarchy), a component's object, or an asset.</summary>
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObjectRef;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object asset = original is ScriptableObject ? ScriptableObject.CreateInstance(original.GetType()) : (Object)Activator.CreateInstance(original.GetType(), true);
                asset.name = original.name + "(Clone)";
                CopyFields(original, asset, map);
                return asset;
            }
            GameObject root = null;
            PlayerLoop.Building(() => root = CopyTree(source, map));
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                root.transformRef.localPositionValue = position.Value;
                root.transformRef.localRotationValue = rotation ?? Quaternion.identity;
            }
            if (parent != null)
            {
                root.transformRef.SetParent(parent, position.HasValue);
            }
            else
            {
                PlayerLoop.GoLive(root);
            }
            return original is Component ? (Object)map[original] : root;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            Transform st = source.transformRef;
            var go = new GameObject(source.name, st is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                tag = source.tag,
                layer = source.layer,
                activeSelfValue = source.activeSelfValue
            };
            Transform t = go.transformRef;
            t.localPositionValue = st.localPositionValue;
            t.localRotationValue = st.localRotationValue;
            t.localScaleValue = st.localScaleValue;
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObjectRef = go;
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabled = b.enabled;
                }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                Transform ct = CopyTree(child.gameObjectRef, map).transformRef;
                ct.parentRef = t;
                t.children.Add(ct);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            Type type = value.GetType();
            // Structs are returned as they are, so an Object reference inside a struct field still
            // points at the original, where Unity's Instantiate would point it at the copy when
            // that object is part of the copied hierarchy.
            if (value is Object || type.IsValueType || value is string || value is Type)
            {
                return value;
            }
            if (value is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate one in d.GetInvocationList())
                {
                    result = Delegate.Combine(result, one.Target != null && map.TryGetValue(one.Target, out object target)
                        ? Delegate.CreateDelegate(one.GetType(), target, one.Method)
                        : one);
                }
                return result;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (value is IDictionary dict && type.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry e in dict)
                {
                    copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                }
                return copy;
            }
            if (Copyable(type))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            // An instance of a class that is not serializable is shared with the original. Unity
            // skips such fields instead, so its clone keeps whatever the field's initializer made.
            return value;
        }

        /// <summary>Serializable classes, and the stand-ins' own (such as a UnityEvent and its listeners).</summary>
        private static bool Copyable(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.IsSerializable || t.Assembly == typeof(Object).Assembly)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>JSON settings for data assets: Unity's serialized fields, references as Resources paths.</summary>
        internal static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new ReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            TypeNameHandling = TypeNameHandling.Auto
        };

        /// <summary>Unity's serialized fields (see Fields) as JSON members, for data assets and saves.</summary>
        internal sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType).ConvertAll(f => (MemberInfo)f);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        /// <summary>A reference to an asset or prefab is written as its Resources path.</summary>
        private sealed class ReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String)
                {
                    return Resources.Load((string)reader.Value, objectType);
                }
                if (reader.TokenType == JsonToken.StartObject)
                {
                    object inline = typeof(ScriptableObject).IsAssignableFrom(objectType) ? ScriptableObject.CreateInstance(objectType) : Activator.CreateInstance(objectType, true);
                    serializer.Populate(reader, inline);
                    return inline;
                }
                return null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((Object)value).name);
            }
        }
    }
}
