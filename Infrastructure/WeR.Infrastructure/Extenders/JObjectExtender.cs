using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace WeR.Infrastructure.Extenders
{
    /// <summary>
    /// Safe reads of JSON elements.
    /// </summary>
    public static class JObjectExtender
    {
        /// <summary>
        /// The element's value as text; null when the element is missing.
        /// </summary>
        public static string SafeReadValueFromElement(this JObject json, string elementName)
        {
            // A null object or a missing element both give a null token.
            var token = json?[elementName];
            // A JSON null reads as null, not as the text "null".
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        /// <summary>
        /// The element's value read as a UTC date; the default date when it is missing or no date.
        /// </summary>
        public static DateTime SafeParseElementValueFromElementToDates(this JObject json, string elementName)
        {
            // Json.NET may already have turned date text into DateTime or DateTimeOffset.
            var raw = (json?[elementName] as JValue)?.Value;
            if (raw is DateTimeOffset offset)
                return offset.UtcDateTime;
            if (raw is DateTime date)
                return date.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(date, DateTimeKind.Utc) : date.ToUniversalTime();
            // Text with no zone is read as UTC; unparsable text gives DateTime.MinValue.
            return DateTime.TryParse(json.SafeReadValueFromElement(elementName), CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var value)
                ? value
                : default;
        }
    }
}
