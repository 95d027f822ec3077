using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Alerts;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The attributes of an alert, one per attribute type.
    /// </summary>
    public interface IAlertAttributeCollection : IList<INotificationParameter>
    {
        void AddRange(IAlertAttributeCollection secondList);
        void AddOrUpdateAttribute(INotificationParameter attribute);
        INotificationParameter TryGetAttributeByType(AlertAttributeTypeEnum attributeType);
    }
}
