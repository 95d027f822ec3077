using Newtonsoft.Json;

namespace WeR.Infrastructure.Extensions
{
    public static class JsonExtensions
    {
        /// <summary>
        /// The object as JSON.
        /// </summary>
        public static string ToJson(this object value) => JsonConvert.SerializeObject(value);
    }
}
