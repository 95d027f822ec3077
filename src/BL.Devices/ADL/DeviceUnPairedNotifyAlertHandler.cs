/*
 * Raises a device-unpaired alert for a panel. It builds an Other-group alert message with the
 * device label and sends it through the "ParserToAlertHandler" broker publisher.
 */
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using AdlEventModel = WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device.Ext;

namespace BL.Devices.ADL
{
    public class DeviceUnPairedNotifyAlertHandler : IDeviceUnPairedNotifyExt
    {
        private readonly IServerMessageFactory _serverMessageFactory;

        public DeviceUnPairedNotifyAlertHandler(IServerMessageFactory serverMessageFactory)
        {
            _serverMessageFactory = serverMessageFactory;
        }

        public void Notify(int panelId, string deviceLabel)
        {
            var alertMessage = _serverMessageFactory.BuildAlertServerMessage(panelId,
                AdlEventModel.eAlertGroupType.Other,
                AdlEventModel.E_AlertType.DeviceUnPaired,
                deviceLabel);

            var pub = ServiceBrokerCache.Instance.GetPublisherProxy("ParserToAlertHandler");
            // Disposing the proxy after the single publish releases it even when publishing
            // throws.
            using (pub)
            {
                // The calling thread waits synchronously for the publish task. Its exceptions are
                // rethrown wrapped in an AggregateException.
                var result = pub.Publish(alertMessage).Result;
            }
        }
    }
}
