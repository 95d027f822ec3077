using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Adl
{
    /// <summary>
    /// Reads an attribute of an alert.
    /// </summary>
    public static class AlertAttributeCollectionHelper
    {
        /// <summary>
        /// The value of the alert's attribute of the given type, else <paramref name="defaultValue"/>.
        /// </summary>
        public static string TryGetValueFromAttributeCollection(IAlertAttributeCollection attributes, AlertAttributeTypeEnum attributeType, string defaultValue = null)
        {
            var attribute = attributes?.TryGetAttributeByType(attributeType);
            return attribute?.Value ?? defaultValue;
        }
    }
}
