/*
 * Builds an alert server message for a panel. It asks the payload factory for an empty alert
 * payload, fills it from the arguments, fixed defaults and the panel's time information, and then
 * passes it to the message builder. The time zone handler is queried once per call, so all four
 * panel and server time fields in one message come from the same result.
 */
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.TimeZone;

namespace BL.Parsing.ServerMessages
{
    public class ServerMessageFactory : IServerMessageFactory
    {
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
        private readonly IServerMessageBuilder _serverMessageBuilder;
        private readonly ITimeZoneEventHandler _timeZoneEventHandler;

        public ServerMessageFactory(IServerMessagePayloadFactory serverMessagePayloadFactory, IServerMessageBuilder serverMessageBuilder,
            ITimeZoneEventHandler timeZoneEventHandler)
        {
            _serverMessagePayloadFactory = serverMessagePayloadFactory;
            _serverMessageBuilder = serverMessageBuilder;
            _timeZoneEventHandler = timeZoneEventHandler;
        }

        [TryCatch]
        public IServerMessage BuildAlertServerMessage(int panelId, eAlertGroupType alertGroupType, E_AlertType alertType, string deviceLabel)
        {
            var alertPayload = _serverMessagePayloadFactory.Build<IAlertServerMessagePayload>();
            // The time information is fetched before any field is filled so the four time fields
            // below share it, while dAlrtDt reads the local server clock separately.
            TimeInfo TimeInfo = _timeZoneEventHandler.HandleEventTimeZone(panelId);
            alertPayload.iCpId = panelId;
            alertPayload.eAlrtGroupType = (int)alertGroupType;
            alertPayload.eAlrtSubType = (int)alertType;
            // The alert text is the enum member's name, and eAlrtSubType above carries the same
            // value as a number.
            alertPayload.sAlertTxt = alertType.ToString();
            alertPayload.iAlertState = 0;
            alertPayload.dAlrtDt = DateTime.Now;
            alertPayload.sDeviceLabel = deviceLabel;
            alertPayload.iDvRoomId = 0;
            alertPayload.sSvrt = "LVL_LOW";
            alertPayload.sMsgPrm = "";
            // SMS, mail and bypass are all off and severity is fixed at low, so callers of this
            // method cannot change them.
            alertPayload.bSendSms = false;
            alertPayload.bSendMail = false;
            alertPayload.bSetBypass = false;
            alertPayload.PanelTime = TimeInfo.PanelTime;
            alertPayload.PanelUtcTime = TimeInfo.PanelUtcTime;
            alertPayload.ServerTime = TimeInfo.ServerTime;
            alertPayload.ServerUtcTime = TimeInfo.ServerUtcTime;
            return _serverMessageBuilder.Build(alertPayload);
        }
    }
}
