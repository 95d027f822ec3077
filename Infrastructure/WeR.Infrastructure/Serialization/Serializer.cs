using Newtonsoft.Json;

namespace WeR.Infrastructure.Serialization
{
    public static class Serializer
    {
        /// <summary>
        /// The object as JSON.
        /// </summary>
        public static string ToJson(object value) => JsonConvert.SerializeObject(value);
    }
}
