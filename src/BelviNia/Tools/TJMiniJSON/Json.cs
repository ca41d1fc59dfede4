using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace BelviNia.Tools.TJMiniJSON
{
    /// <summary>
    /// JSON text to and from plain objects, on System.Text.Json. Deserialize gives
    /// Dictionary&lt;string, object&gt; for objects, List&lt;object&gt; for arrays, string, long for
    /// whole numbers, double for the others, bool and null. Invalid text throws JsonException.
    /// </summary>
    public static class Json
    {
        // Keeps non-ASCII text (Chinese event names) as it is.
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static object Deserialize(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToObject(document.RootElement);
            }
        }

        /// <summary>
        /// Dictionaries, lists, strings, numbers, bools and null to JSON text.
        /// </summary>
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, options);
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        dictionary[property.Name] = ToObject(property.Value);
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                        return whole;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
