/*
 * An alert notification parameter: an attribute type key with its string value, marked
 * serializable.
 */
using System;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Parsing.ServerEvents
{
    [Serializable]
    public class NotificationParameter : INotificationParameter
    {
        public AlertAttributeTypeEnum Key { get; set; }

        public string Value { get; set; }
    }
}
