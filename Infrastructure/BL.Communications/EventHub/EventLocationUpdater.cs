using System;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Communications.EventHub
{
    public class EventLocationUpdater : IExistingEventUpdater
    {
        public bool Update(IAlertMsg newAlertMsg, IExistingAlertAttributes existingAlertAttributes) => throw new NotImplementedException();
    }
}
