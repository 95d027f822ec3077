/*
 * Keeps alert notification parameters in a list where each key is meant to appear once. Adding one
 * parameter, or merging another collection one item at a time, overwrites the value of an entry
 * that already has the same key instead of appending a second entry. The lookup by key is used on
 * both paths.
 */
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Parsing.ServerEvents
{
    [Serializable]
    public class AlertAttributeCollection : List<INotificationParameter>, IAlertAttributeCollection
    {

        [TryCatch]
        public void AddRange(IAlertAttributeCollection secondList)
        {
            foreach (INotificationParameter attribute in secondList)
            {
                AddOrUpdateAttribute(attribute);
            }
        }

        [TryCatch]
        public void AddOrUpdateAttribute(INotificationParameter attribute)
        {
            INotificationParameter search = TryGetAttributeByType(attribute.Key);
            if (search == null)
            {
                this.Add(attribute);
            }
            else
            {
                // The existing entry object is changed in place and the incoming object is not
                // stored, so only the first entry with this key gets the new value.
                search.Value = attribute.Value;
            }
        }

        [TryCatch]
        public INotificationParameter TryGetAttributeByType(AlertAttributeTypeEnum attributeType)
        {
            return this.FirstOrDefault(o => o.Key == attributeType);
        }
    }
}
