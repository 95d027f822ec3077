using System;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Communications.EventHub
{
    public class ExistingEventsHandler : IExistingEventsHandler
    {
        public IExistingAlertAttributes GetExistingAlertMsgByRawId(Guid alertRawId) => throw new NotImplementedException();
    }
}
