/*
 * On each panel message, checks whether the panel's stored notified state holds an offline UTC
 * time and, if so, builds a communication-fault-restored alert and publishes it through the
 * "Parser" publisher proxy before marking the panel online. The notification reads the stored
 * state first, and the online flag is written only after that read and any publish have finished.
 * Alert fields are fixed except the panel id and the four time values taken from the panel's time
 * zone handling.
 */
using System;
using LORRITOR.Bumblebee.Events;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Entites.AdlEventModel;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Filters.MethodsLog;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Log.NLogLogger;

namespace BL.Parsing.Extensions;

public class CommunicationCorePanelInformationNotifierExtension : ICorePanelInformationNotifierExtension
{
    private readonly IServerMessageBuilder _serverMessageBuilder;
    private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
    private readonly IPanelsDataManagerAdl _panelsDataManagerAdl;
    private readonly ITimeZoneEventHandler _timeZoneEventHandler;

    public CommunicationCorePanelInformationNotifierExtension(IServerMessageBuilder serverMessageBuilder,
        IServerMessagePayloadFactory serverMessagePayloadFactory,
        IPanelsDataManagerAdl panelsDataManagerAdl,
        ITimeZoneEventHandler timeZoneEventHandler)
    {
        _serverMessageBuilder = serverMessageBuilder;
        _serverMessagePayloadFactory = serverMessagePayloadFactory;
        _panelsDataManagerAdl = panelsDataManagerAdl;
        _timeZoneEventHandler = timeZoneEventHandler;
    }


    /// <summary>
    /// Reports 2, against 1 for the new-panel notifier in this namespace.
    /// </summary>
    public int Order => 2;


    [LogMethodsAspectIn]
    [UnitExceptionHandlerFilter]
    public void OnPanelMessageArrived(ICorePanelInformation panelInfo)
    {
        this.NotifyOnPanelOnline(panelInfo.Account);
        _panelsDataManagerAdl.SetPanelOnlineState(panelInfo.Account, true);
    }

    [LogMethodsAspectIn]
    [UnitExceptionHandlerFilter]
    private void NotifyOnPanelOnline(string panelAccount)
    {
        IPanelNotifiedState panelNotifiedState = _panelsDataManagerAdl.GetPanelNotifiedState(panelAccount);
        // A null state or a null OfflineStateUtcTime means no alert is sent; a state with any
        // offline time set produces one.
        if (panelNotifiedState is { OfflineStateUtcTime: not null})
        {
            var alertServerMessage = this.BuildConnectionRestoredAlertServerMessage(panelNotifiedState);
            // The proxy is disposed at the end of this block, after Wait has blocked until the
            // publish task completes, so a failed publish surfaces here as an AggregateException.
            using var publisherProxy = ServiceBrokerCache.Instance.GetPublisherProxy("Parser");
            publisherProxy.Publish(alertServerMessage).Wait();
        }
    }

    [LogMethodsAspectIn]
    [UnitExceptionHandlerFilter]
    private IServerMessage BuildConnectionRestoredAlertServerMessage(IPanelNotifiedState panelNotifiedState)
    {
        IAlertServerMessagePayload payload = _serverMessagePayloadFactory.Build<IAlertServerMessagePayload>();
        // Resolved from the panel id, and the source of PanelTime, PanelUtcTime, ServerTime and
        // ServerUtcTime below.
        var timeZoneInfo = _timeZoneEventHandler.HandleEventTimeZone(panelNotifiedState.PanelId);
        payload.iCpId = panelNotifiedState.PanelId;
        payload.eAlrtGroupType = (int)eAlertGroupType.Device;
        payload.eAlrtSubType = (int)E_AlertType.E_ALERT_TYPE_COMMUNICATION_FAULT_RST;
        payload.sAlertTxt = "E_ALERT_TYPE_COMMUNICATION_FAULT_RST";
        payload.iAlertState = 0;
        // Uses the server's local clock, unlike the UTC fields filled from timeZoneInfo.
        payload.dAlrtDt = DateTime.Now;
        payload.sDeviceLabel = "ControlPanel";
        payload.iDvRoomId = 0;
        payload.sSvrt = "LVL_LOW";
        payload.sMsgPrm = "";
        payload.bSendSms = true;
        payload.bSendMail = true;
        payload.bSetBypass = false;
        payload.PanelTime = timeZoneInfo.PanelTime;
        payload.PanelUtcTime = timeZoneInfo.PanelUtcTime;
        payload.ServerTime = timeZoneInfo.ServerTime;
        payload.ServerUtcTime = timeZoneInfo.ServerUtcTime;
        return _serverMessageBuilder.Build(payload);
    }
}
