/*
 * Turns JSON text into plain .NET values with System.Text.Json. Deserialize parses the whole text
 * into a JsonDocument, and ToObject then walks the root element recursively, building each object
 * and array from its converted children. Callers get back only dictionaries, lists and simple
 * values, so nothing they hold depends on the document that is disposed afterwards.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace DRAVATRO.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// JSON text as Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double,
        /// bool or null; null for text that is not JSON.
        /// </summary>
        public static object Deserialize(string i_Json)
        {
            if (i_Json == null)
            {
                return null;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(i_Json))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement i_Element)
        {
            switch (i_Element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> members = new Dictionary<string, object>();
                    foreach (JsonProperty property in i_Element.EnumerateObject())
                    {
                        // The indexer overwrites instead of throwing, so a repeated name keeps its
                        // last value: {"a":1,"a":2} gives a = 2.
                        members[property.Name] = ToObject(property.Value);
                    }
                    return members;
                case JsonValueKind.Array:
                    List<object> items = new List<object>();
                    foreach (JsonElement item in i_Element.EnumerateArray())
                    {
                        items.Add(ToObject(item));
                    }
                    return items;
                case JsonValueKind.String:
                    return i_Element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    // A number that fits a long is boxed as long. Others, such as 1.5 or
                    // 9223372036854775808, fall back to double.
                    return i_Element.TryGetInt64(out whole) ? (object)whole : i_Element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                // JSON null lands here and becomes null.
                default:
                    return null;
            }
        }
    }
}
