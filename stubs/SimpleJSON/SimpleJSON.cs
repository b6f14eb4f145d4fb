// Stands in for SimpleJSON (the old API with JSONClass, as the project modified it: JSONClass.GetData,
// JSON.ConvertJson). Parsing is done by System.Text.Json; values are kept as text like SimpleJSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        /// <summary>
        /// Indexing a node that is neither object nor array gives a placeholder here, where
        /// SimpleJSON gives null. These indexers have no setters, so values cannot be assigned
        /// through them as in SimpleJSON.
        /// </summary>
        public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(); } }
        public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(); } }
        public virtual string Value { get { return ""; } }
        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
        internal virtual void Add(string aKey, JSONNode aItem) { }

        /// <summary>
        /// A decimal text such as "3.7" gives 3 here, by truncating its double value, where
        /// SimpleJSON gives 0.
        /// </summary>
        public int AsInt {
            get {
                int i; double d;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }
        public float AsFloat {
            get { float f; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f; }
        }
        /// <summary>
        /// Numeric text counts as a number here, so "0" gives false, where SimpleJSON gives true
        /// for any text that is not empty.
        /// </summary>
        public bool AsBool {
            get {
                bool b; double d;
                if (bool.TryParse(Value, out b)) return b;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0;
                return !string.IsNullOrEmpty(Value);
            }
        }
        public JSONClass AsObject { get { return this as JSONClass; } }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
        // A missing key gives a placeholder node that compares equal to null, as in SimpleJSON.
        public static bool operator ==(JSONNode a, object b) {
            if (b == null && a is JSONLazyCreator) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal virtual object ToObject() { return null; }

        internal static string Quote(string s) {
            var sb = new StringBuilder("\"");
            foreach (char c in s) {
                switch (c) {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }
    }

    public class JSONArray : JSONNode
    {
        private List<JSONNode> m_List = new List<JSONNode>();
        public override JSONNode this[int aIndex] {
            get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : new JSONLazyCreator(); }
        }
        public override int Count { get { return m_List.Count; } }
        public override IEnumerable<JSONNode> Childs { get { return m_List; } }
        internal override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }
        public override string ToString() { return "[" + string.Join(",", m_List.Select(n => n.ToString())) + "]"; }
        internal override object ToObject() { return m_List.Select(n => n.ToObject()).ToList(); }
    }

    public class JSONClass : JSONNode
    {
        private List<KeyValuePair<string, JSONNode>> m_Dict = new List<KeyValuePair<string, JSONNode>>();
        public override JSONNode this[string aKey] {
            get { int i = IndexOf(aKey); return i >= 0 ? m_Dict[i].Value : new JSONLazyCreator(); }
        }
        public override JSONNode this[int aIndex] {
            get { return aIndex >= 0 && aIndex < m_Dict.Count ? m_Dict[aIndex].Value : new JSONLazyCreator(); }
        }
        public override int Count { get { return m_Dict.Count; } }
        public override IEnumerable<JSONNode> Childs { get { return m_Dict.Select(p => p.Value); } }
        internal override void Add(string aKey, JSONNode aItem) {
            int i = IndexOf(aKey);
            if (i >= 0) m_Dict[i] = new KeyValuePair<string, JSONNode>(aKey, aItem);
            else m_Dict.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
        }
        private int IndexOf(string key) { return m_Dict.FindIndex(p => p.Key == key); }
        public override string ToString() { return "{" + string.Join(",", m_Dict.Select(p => Quote(p.Key) + ":" + p.Value.ToString())) + "}"; }

        // Each value becomes a plain object: string, int/long/double, bool, null, nested Dictionary or List.
        public Dictionary<string, object> GetData() {
            var d = new Dictionary<string, object>();
            foreach (var p in m_Dict) d[p.Key] = p.Value.ToObject();
            return d;
        }
        internal override object ToObject() { return GetData(); }
    }

    // A scalar: strings, and numbers/true/false/null kept as their literal text.
    public class JSONData : JSONNode
    {
        private string m_Data;
        private bool m_IsString;
        internal JSONData(string aData, bool isString) { m_Data = aData; m_IsString = isString; }
        public override string Value { get { return m_Data; } }
        /// <summary>
        /// Numbers, true, false and null are written bare here, where SimpleJSON quotes every
        /// scalar.
        /// </summary>
        public override string ToString() { return m_IsString ? Quote(m_Data) : m_Data; }
        internal override object ToObject() {
            if (m_IsString) return m_Data;
            if (m_Data == "null") return null;
            bool b; long l;
            if (bool.TryParse(m_Data, out b)) return b;
            if (long.TryParse(m_Data, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
            return double.Parse(m_Data, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// This placeholder keeps no parent or key. Reading AsInt, AsBool or AsObject on it never adds
    /// the key to the parent, as SimpleJSON's placeholder does, and AsObject gives null here.
    /// </summary>
    internal class JSONLazyCreator : JSONNode
    {
        public override string ToString() { return "\"\""; }
    }

    public static class JSON
    {
        // Empty input gives null; malformed JSON throws.
        public static JSONNode Parse(string aJSON) {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            var opt = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (var doc = JsonDocument.Parse(aJSON, opt)) return Map(doc.RootElement);
        }

        private static JSONNode Map(JsonElement e) {
            switch (e.ValueKind) {
                case JsonValueKind.Object:
                    var c = new JSONClass();
                    foreach (var p in e.EnumerateObject()) c.Add(p.Name, Map(p.Value));
                    return c;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (var i in e.EnumerateArray()) a.Add("", Map(i));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString(), true);
                default: return new JSONData(e.GetRawText(), false);
            }
        }

        // Writes dictionaries (any key type), lists, strings, numbers, bools and nodes as JSON text.
        public static string ConvertJson(object data) {
            if (data == null) return "null";
            if (data is string) return JSONNode.Quote((string)data);
            if (data is bool) return (bool)data ? "true" : "false";
            if (data is JSONNode) return data.ToString();
            if (data is float) return ((float)data).ToString("R", CultureInfo.InvariantCulture);
            if (data is double) return ((double)data).ToString("R", CultureInfo.InvariantCulture);
            if (data is IConvertible && !(data is char) && !(data is Enum) && !(data is DateTime))
                return Convert.ToString(data, CultureInfo.InvariantCulture);
            var dict = data as IDictionary;
            if (dict != null) {
                var parts = new List<string>();
                foreach (DictionaryEntry en in dict) parts.Add(JSONNode.Quote(Convert.ToString(en.Key, CultureInfo.InvariantCulture)) + ":" + ConvertJson(en.Value));
                return "{" + string.Join(",", parts) + "}";
            }
            var list = data as IEnumerable;
            if (list != null) return "[" + string.Join(",", list.Cast<object>().Select(ConvertJson)) + "]";
            return JSONNode.Quote(data.ToString());
        }
    }
}
