// Stand-in for Odin's serialized bases and dropdown lists (Sirenix.OdinInspector,
// Sirenix.Serialization): plain Unity bases; the engine stand-in loads their dictionaries itself.
using System.Collections.Generic;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }

    /// <summary>A named value for an editor dropdown.</summary>
    public struct ValueDropdownItem
    {
        public string Text;
        public object Value;

        public ValueDropdownItem(string text, object value)
        {
            Text = text;
            Value = value;
        }
    }

    public struct ValueDropdownItem<T>
    {
        public string Text;
        public T Value;

        public ValueDropdownItem(string text, T value)
        {
            Text = text;
            Value = value;
        }
    }

    public class ValueDropdownList<T> : List<ValueDropdownItem<T>>
    {
        public void Add(string text, T value)
        {
            Add(new ValueDropdownItem<T>(text, value));
        }
    }
}

namespace Sirenix.Serialization
{
    /// <summary>Odin's mark for a member it serializes; unused, it makes the namespace exist.</summary>
    [System.AttributeUsage(System.AttributeTargets.All)]
    public class OdinSerializeAttribute : System.Attribute
    {
    }
}
