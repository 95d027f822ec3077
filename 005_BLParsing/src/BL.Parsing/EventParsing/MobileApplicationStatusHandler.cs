using PostSharp.Patterns.Diagnostics;
using ElraRa.Infrastructure.Enums.Adl;
using ElraRa.Infrastructure.Interfaces.Parsing;
using ElraRa.Infrastructure.Interfaces.ServerEvent;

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
            return eventType == ServerEventTypesEnum.MobileApplicationStatus;
        }
        [Log(AttributePriority = 25)]
        public bool HandleServerMessage(IServerEvent serverEvent, string serializedEvent)
        {
            return true;
        }
    }
}
