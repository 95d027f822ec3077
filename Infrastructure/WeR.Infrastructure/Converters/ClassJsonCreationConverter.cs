using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace WeR.Infrastructure.Converters
{
    /// <summary>
    /// Converts a class from its JSON text.
    /// </summary>
    public class ClassJsonCreationConverter<T> : TypeConverter where T : class
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>Not to text: Newtonsoft.Json would then read <typeparamref name="T"/> from a JSON string instead of a JSON object.</summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType != typeof(string) && base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string json ? JsonConvert.DeserializeObject<T>(json) : base.ConvertFrom(context, culture, value);
        }
    }
}
