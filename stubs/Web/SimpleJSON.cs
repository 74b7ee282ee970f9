// Stand-in for SimpleJSON (JSONNode, JSON.Parse): only the members the game calls, on System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// Only string-key indexing, Value, AsDouble and AsInt are given; the library's nodes also
    /// offer arrays, enumeration and writing.
    /// </summary>
    public class JSONNode
    {
        readonly JsonElement element;
        readonly bool exists;

        public JSONNode() { }

        public JSONNode(JsonElement element)
        {
            this.element = element;
            exists = true;
        }

        // A missing key (or a non-object) gives an empty node: Value "", AsInt 0.
        public JSONNode this[string key]
        {
            get
            {
                if (exists && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement child))
                    return new JSONNode(child);
                return new JSONNode();
            }
        }

        public string Value
        {
            get
            {
                if (!exists || element.ValueKind == JsonValueKind.Null) return "";
                return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            }
        }

        public double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public int AsInt { get { return (int)AsDouble; } }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
                return new JSONNode(doc.RootElement.Clone());
        }
    }
}
