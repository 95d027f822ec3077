/*
 * Substitutes an object's public instance property values into a mail template's subject and body,
 * one property at a time, changing the template in place.
 */
using System.Reflection;
using BL.Notifications.AlertNotificationMessages;

namespace BL.Notifications.Utils
{
    /// <summary>
    /// Fills a mail template's place holders, written #?PropertyName?#, with the properties of an object.
    /// </summary>
    internal class PropertyMapper
    {
        private readonly object _source;

        public PropertyMapper(object source)
        {
            _source = source;
        }

        public void MapTemplate(MailTemplate template)
        {
            foreach (var property in _source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var placeHolder = "#?" + property.Name + "?#";
                // A null property value fills its place holder with an empty string; a null
                // subject or body stays null.
                var value = property.GetValue(_source)?.ToString() ?? string.Empty;
                template.Subject = template.Subject?.Replace(placeHolder, value);
                template.Body = template.Body?.Replace(placeHolder, value);
            }
        }
    }
}
