// Stand-in for NiceJson, a JSON library, on System.Text.Json: the members the game calls.
using System.Collections.Generic;
using System.Text.Json;

namespace NiceJson
{
    public class JsonNode
    {
        readonly JsonElement element;

        JsonNode(JsonElement element)
        {
            this.element = element;
        }

        public static JsonNode ParseJsonString(string json)
        {
            using (var document = JsonDocument.Parse(json))
            {
                return new JsonNode(document.RootElement.Clone());
            }
        }

        public bool ContainsKey(string key)
        {
            return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out _);
        }

        /// <summary>
        /// A missing key throws; a JSON null gives null.
        /// </summary>
        public JsonNode this[string key]
        {
            get
            {
                var value = element.GetProperty(key);
                return value.ValueKind == JsonValueKind.Null ? null : new JsonNode(value);
            }
        }

        public IEnumerator<JsonNode> GetEnumerator()
        {
            foreach (var item in element.EnumerateArray())
            {
                yield return new JsonNode(item);
            }
        }

        public string ToJsonString()
        {
            return element.GetRawText();
        }

        /// <summary>
        /// A string value without its quotes; any other value as JSON.
        /// </summary>
        public override string ToString()
        {
            return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
        }

        public static implicit operator int(JsonNode node)
        {
            return node.element.GetInt32();
        }
    }
}
