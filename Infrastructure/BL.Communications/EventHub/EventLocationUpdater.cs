using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Communications.EventHub
{
    public class EventLocationUpdater : IExistingEventUpdater
    {
        private readonly IAlertsDal _alertsDal;

        public EventLocationUpdater(IAlertsDal alertsDal) => _alertsDal = alertsDal;

        /// <summary>
        /// A panel alert sent again with a location (latitude and longitude) gives the recorded alert its attributes;
        /// whether it did (the update is then passed on).
        /// </summary>
        public bool Update(IAlertMsg newAlertMsg, IExistingAlertAttributes existingAlertAttributes)
        {
            var attributes = newAlertMsg.AlertAttributes;
            if (attributes?.TryGetAttributeByType(AlertAttributeTypeEnum.Latitude) == null || attributes.TryGetAttributeByType(AlertAttributeTypeEnum.Longitude) == null)
                return false;
            return _alertsDal.UpdateAlertAttributes(existingAlertAttributes.AlertId, attributes);
        }
    }
}
