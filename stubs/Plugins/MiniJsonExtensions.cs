// Stands in for XUPorterJSON's MiniJSON string extension: JSON text -> Hashtable (objects), ArrayList (arrays),
// long (integers), double (other numbers), string, bool, null. Built on System.Text.Json.
using System;
using System.Collections;
using System.Text.Json;

namespace XUPorterJSON
{
    public static class MiniJsonExtensions
    {
        public static Hashtable hashtableFromJson(this string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return Convert(doc.RootElement) as Hashtable;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Hashtable h = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject())
                        h[p.Name] = Convert(p.Value);
                    return h;
                case JsonValueKind.Array:
                    ArrayList a = new ArrayList();
                    foreach (JsonElement i in e.EnumerateArray())
                        a.Add(Convert(i));
                    return a;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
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
