// Stand-in for SimpleJSON (the old JSONNode/JSONClass/JSONData API): a real node model. Parsing is
// handed to System.Text.Json; ToString writes compact JSON by hand (a string leaf gives its quoted form).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>The node tree of a JSON text; null for an empty text. Malformed JSON throws.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return null;
            }
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return JSONNode.From(doc.RootElement);
            }
        }
    }

    public abstract class JSONNode
    {
        /// <summary>The member with that key; a missing one reads as an empty node that equals null.</summary>
        public virtual JSONNode this[string aKey]
        {
            get { return JSONLazyCreator.Missing; }
            // Writes through a missing node are dropped, because Missing is one shared node whose
            // setters do nothing. node["a"]["b"] = x therefore leaves node without "a", whereas
            // SimpleJSON's lazy creator builds the missing object and attaches it.
            set { }
        }

        /// <summary>The element at that index; setting past the end appends.</summary>
        public virtual JSONNode this[int aIndex]
        {
            get { return JSONLazyCreator.Missing; }
            set { }
        }

        /// <summary>The text of a leaf ("" for other nodes).</summary>
        public virtual string Value
        {
            get { return string.Empty; }
        }

        public virtual int AsInt
        {
            get
            {
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                {
                    return i;
                }
                // SimpleJSON's AsInt gives 0 for any text that is not a whole number, but here a
                // decimal text is truncated: "2.9" gives 2 and "-2.9" gives -2. Any other text
                // still gives 0.
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            }
        }

        public virtual bool HasKey(string aKey)
        {
            return false;
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        internal abstract void Write(StringBuilder sb);

        /// <summary>The node as compact JSON.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator)
            {
                return true;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj.Add(p.Name, From(p.Value));
                    }
                    return obj;
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        array.Add(From(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                case JsonValueKind.Number:
                    return new JSONData(e.GetRawText(), JSONData.Kind.Number);
                case JsonValueKind.True:
                    return new JSONData(true);
                case JsonValueKind.False:
                    return new JSONData(false);
                default:
                    return new JSONData(null, JSONData.Kind.Null);
            }
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"':
                        sb.Append("\\\"");
                        break;
                    case '\\':
                        sb.Append("\\\\");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }

    /// <summary>A JSON object: keys in the order they were added.</summary>
    public class JSONClass : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

        private int IndexOf(string aKey)
        {
            return members.FindIndex(m => m.Key == aKey);
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                int i = IndexOf(aKey);
                return i >= 0 ? members[i].Value : JSONLazyCreator.Missing;
            }
            set
            {
                Add(aKey, value);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                return aIndex >= 0 && aIndex < members.Count ? members[aIndex].Value : JSONLazyCreator.Missing;
            }
            set
            {
                if (aIndex >= 0 && aIndex < members.Count)
                {
                    members[aIndex] = new KeyValuePair<string, JSONNode>(members[aIndex].Key, value);
                }
            }
        }

        public override bool HasKey(string aKey)
        {
            return IndexOf(aKey) >= 0;
        }

        /// <summary>Sets the key (replacing its value if it is there already).</summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            int i = IndexOf(aKey);
            var member = new KeyValuePair<string, JSONNode>(aKey, aItem);
            if (i >= 0)
            {
                members[i] = member;
            }
            else
            {
                members.Add(member);
            }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < members.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteString(sb, members[i].Key);
                sb.Append(':');
                WriteNode(sb, members[i].Value);
            }
            sb.Append('}');
        }

        internal static void WriteNode(StringBuilder sb, JSONNode node)
        {
            if (ReferenceEquals(node, null))
            {
                sb.Append("null");
            }
            else
            {
                node.Write(sb);
            }
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : JSONLazyCreator.Missing;
            }
            set
            {
                if (aIndex >= 0 && aIndex < items.Count)
                {
                    items[aIndex] = value;
                }
                else
                {
                    items.Add(value);
                }
            }
        }

        /// <summary>
        /// Only this internal overload appends. Calling the public Add(key, item) on an array
        /// reaches the empty base method and drops the item, whereas SimpleJSON's JSONArray appends
        /// it and ignores the key.
        /// </summary>
        internal void Add(JSONNode aItem)
        {
            items.Add(aItem);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                JSONClass.WriteNode(sb, items[i]);
            }
            sb.Append(']');
        }
    }

    /// <summary>A leaf: a string, a number, true/false or null.</summary>
    public class JSONData : JSONNode
    {
        internal enum Kind
        {
            String,
            Number,
            Bool,
            Null
        }

        private readonly string data;
        private readonly Kind kind;

        public JSONData(string aData)
        {
            data = aData ?? string.Empty;
            kind = Kind.String;
        }

        public JSONData(int aData)
        {
            data = aData.ToString(CultureInfo.InvariantCulture);
            kind = Kind.Number;
        }

        public JSONData(float aData)
        {
            data = aData.ToString("R", CultureInfo.InvariantCulture);
            kind = Kind.Number;
        }

        public JSONData(bool aData)
        {
            data = aData ? "true" : "false";
            kind = Kind.Bool;
        }

        internal JSONData(string aData, Kind aKind)
        {
            data = aData ?? string.Empty;
            kind = aKind;
        }

        public override string Value
        {
            get { return data; }
        }

        internal override void Write(StringBuilder sb)
        {
            switch (kind)
            {
                case Kind.String:
                    WriteString(sb, data);
                    break;
                case Kind.Null:
                    sb.Append("null");
                    break;
                default:
                    // Numbers and booleans are written bare, so parsing {"n":5,"b":true} and
                    // writing it back gives the same text. SimpleJSON's own leaf ToString quotes
                    // every value, giving "5" and "true".
                    sb.Append(data);
                    break;
            }
        }
    }

    /// <summary>What a missing key or index reads as: empty, 0, and equal to null.</summary>
    internal sealed class JSONLazyCreator : JSONNode
    {
        internal static readonly JSONLazyCreator Missing = new JSONLazyCreator();

        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }
}
