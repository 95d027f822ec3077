using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing
{
    /// <summary>
    /// The Mobile Application Status Handler class
    /// </summary>
    /// <seealso cref="IServerEventHandleExtension" />
    public class MobileApplicationStatusHandler : IServerEventHandleExtension
    {

        [Log(AttributePriority = 25)]
        public bool ShouldRun(ServerEventTypesEnum eventType)
        {
            // בדיקה אם האירוע הוא אירוע סטטוס אפליקציית מובייל
            return eventType == ServerEventTypesEnum.ApplicationStatus;
        }
        /// <summary>
        /// Accepts every ApplicationStatus event and reports it handled. MobileBLEStatusHandler and
        /// MobileLocationServicesStatusHandler also match ApplicationStatus, and they publish the
        /// derived events.
        /// </summary>
        [Log(AttributePriority = 25)]
        public bool HandleServerMessage(IServerEvent serverEvent, string serializedEvent)
        {
            return true;
        }
    }
}
