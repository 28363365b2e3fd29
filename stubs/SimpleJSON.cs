// Stand-in for SimpleJSON: not its maker's code; a small wrapper over System.Text.Json.Nodes
// written for this project from its callers.
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonNode node;

        JSONNode(JsonNode node) { this.node = node; }

        static JSONNode Wrap(JsonNode node) { return node == null ? null : new JSONNode(node); }

        // Empty or invalid text gives null.
        public static JSONNode Parse(string json)
        {
            try
            {
                return string.IsNullOrEmpty(json) ? null : Wrap(JsonNode.Parse(json));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonNode value;
                var obj = node as JsonObject;
                return obj != null && key != null && obj.TryGetPropertyValue(key, out value) ? Wrap(value) : null;
            }
        }

        // On an array its i-th element, on an object its i-th value.
        public JSONNode this[int i]
        {
            get
            {
                if (i < 0 || i >= Count)
                {
                    return null;
                }
                var array = node as JsonArray;
                return Wrap(array != null ? array[i] : ((JsonObject)node).ElementAt(i).Value);
            }
        }

        public int Count
        {
            get
            {
                if (node is JsonArray)
                {
                    return ((JsonArray)node).Count;
                }
                return node is JsonObject ? ((JsonObject)node).Count : 0;
            }
        }

        // A string gives its text; a number or bool its JSON text.
        public static explicit operator string(JSONNode n)
        {
            if (n == null)
            {
                return null;
            }
            return n.node.GetValueKind() == JsonValueKind.String ? n.node.GetValue<string>() : n.node.ToJsonString();
        }

        public override string ToString() { return node.ToJsonString(); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json) { return JSONNode.Parse(json); }
    }
}
