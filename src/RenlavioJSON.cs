using System.Text.Json;

namespace RenlavioJSON
{
    /// <summary>
    /// JSON text for Utility's save and load, handed on to the framework's serializer; public
    /// fields are written too.
    /// </summary>
    public static class Json
    {
        private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
