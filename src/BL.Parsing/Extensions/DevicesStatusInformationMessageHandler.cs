/*
 * Acts on a parsed alert message only when its specific event is the devices-status-info IT3
 * event, and saves that event's device status list. The data manager comes from the IoC container
 * when the handler is built. It stores the original message text, the panel UTC time and the panel
 * account with the list.
 */
using WeR.Infrastructure.Entites.AdlEventModel;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Filters.MethodsLog;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Infrastructure.LoggerExtensions;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Log.NLogLogger;

namespace BL.Parsing.Extensions;

public class DevicesStatusInformationMessageHandler: IParsedMessageHandlerExtension
{
    private readonly IDevicesDataManagerAdl _devicesDataManagerAdl = IocManager.Instance.Resolve<IDevicesDataManagerAdl>();

    [LogMethodsAspectIn]
    [UnitExceptionHandlerFilter]
    public void HandleParsedMessage(IAlertMsg message)
    {
        // Any other event code is ignored, so this handler does nothing for most messages.
        if (message.SpecificEvent.ehcpEvent == EHCP_EVENT.EVENT_EHCP_DEVICES_STATUS_INFO_IT3)
        {
            SaveDevicesStatusListFromIt3ToDb(message);
        }
    }
    
    [LogMethodsAspectIn]
    [UnitExceptionHandlerFilter]
    private void SaveDevicesStatusListFromIt3ToDb(IAlertMsg message)
    {
                // The cast relies on the event code check above; an object that does not implement
                // the IT3 interface would throw InvalidCastException.
                _devicesDataManagerAdl.SaveDevicesStatusInformation((IEHCP_DEVICES_STATUS_INFO_IT3)message.SpecificEvent, message.OriginalMessage,
            message.PanelUtcTime, message.panelAccount);
    }    
}
