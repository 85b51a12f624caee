using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SolsaVel.Common.Utility.Extension
{
    /// <summary>
    /// JSON text of objects, always indented. With isTypeNameHandling the text carries the .NET
    /// type of members whose declared type is not their actual one ($type), so interface-typed
    /// members read back as what they were. A Version is written as its text, e.g. "2.1".
    /// </summary>
    public static class JsonExtension
    {
        public static string SerializeObject(this object value, bool isTypeNameHandling = false)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                TypeNameHandling = isTypeNameHandling ? TypeNameHandling.Auto : TypeNameHandling.None,
                Converters = { new VersionConverter() }
            });
        }

        public static T DeserializeObject<T>(this string value)
        {
            return JsonConvert.DeserializeObject<T>(value, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                Converters = { new VersionConverter() }
            });
        }
    }
}
