/*
 * Builds a server event of a requested type by resolving it from the IoC container under the enum
 * value's name. When a previous event is given, it also copies that event's identifying and timing
 * fields onto the new one.
 */
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Infrastructure.Logging;
using WeR.Infrastructure.Infrastructure.Aop.AopAttributes;

namespace BL.Parsing
{
    public class ServerEventFactory : IServerEventFactory
    {
        #region IServerEventFactory Members

        [Log]
        public IServerEvent CreateServerEvent(ServerEventTypesEnum eventTypeEnum, IServerEvent serverEvent = null)
        {

            // The container key is the enum member's name as text, so each event type must be
            // registered under exactly that name.
            IServerEvent newEvent = IocManager.Instance.Resolve<IServerEvent>(eventTypeEnum.ToString());
            if (serverEvent != null)
            {
                CreateBaseServerEvent(newEvent, serverEvent);
            }

            return newEvent;
        }

        /// <summary>
        /// Only the panel, account, device, sender and four time fields are copied; any
        /// type-specific data on the old event is not carried over.
        /// </summary>
        [Log]
        private void CreateBaseServerEvent(IServerEvent newEvent, IServerEvent oldEvent)
        {
            newEvent.PanelId = oldEvent.PanelId;
            newEvent.Account = oldEvent.Account;
            newEvent.DeviceId = oldEvent.DeviceId;
            newEvent.LocalTime = oldEvent.LocalTime;
            newEvent.UtcTime = oldEvent.UtcTime;
            newEvent.ServerTime = oldEvent.ServerTime;
            newEvent.ServerUtcTime = oldEvent.ServerUtcTime;
            newEvent.SenderId = oldEvent.SenderId;
            newEvent.SenderType = oldEvent.SenderType;
        }

        #endregion
    }
}
