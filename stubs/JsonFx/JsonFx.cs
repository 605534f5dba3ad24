// Stand-in for JsonFx as bundled with the A* Pathfinding Project: JSON of an object's public fields and properties,
// handed on to System.Text.Json (enums as numbers).
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
    static class JsonFxOptions
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };
    }

    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return value == null ? "null" : JsonSerializer.Serialize(value, value.GetType(), JsonFxOptions.Options);
        }
    }

    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonSerializer.Deserialize<T>(value, JsonFxOptions.Options);
        }
    }
}
