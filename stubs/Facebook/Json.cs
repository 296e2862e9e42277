// Stand-in for MiniJSON as shipped in the Facebook SDK (Facebook.MiniJSON): Deserialize hands the
// text on to System.Text.Json and gives back what MiniJSON gives: Dictionary<string, object>,
// List<object>, string, long (a number without fraction or exponent that fits), double, bool or
// null; null also for null or malformed text.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return ToObject(doc.RootElement);
            }
            catch (Exception e) when (e is JsonException || e is FormatException)
            {
                return null;
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    if (e.TryGetInt64(out long l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
