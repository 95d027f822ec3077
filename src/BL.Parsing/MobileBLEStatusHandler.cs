/*
 * Turns an application-status server event into a MobileBLEStatus server event and publishes it,
 * wrapped in a server-event message payload, through the "ParserActivities" publisher proxy.
 * ShouldRun accepts only ApplicationStatus events. HandleServerMessage casts the incoming event,
 * builds the new event in CreateMobileApplicationStatusEvent, builds the message from the payload
 * and then waits for the publish to finish.
 */
using System;
using PostSharp.Patterns.Diagnostics;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing;
public class MobileBLEStatusHandler : IServerEventHandleExtension
{
    private readonly IServerMessageBuilder _serverMessageBuilder;
    private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
    private readonly IServerEventFactory _serverEventFactory;
    public MobileBLEStatusHandler(
        IServerMessageBuilder serverMessageBuilder,
        IServerMessagePayloadFactory serverMessagePayloadFactory,
        IServerEventFactory serverEventFactory)
    {
        _serverMessageBuilder = serverMessageBuilder;
        _serverMessagePayloadFactory = serverMessagePayloadFactory;
        _serverEventFactory = serverEventFactory;
    }

    [Log(AttributePriority = -1)]
    public bool ShouldRun(ServerEventTypesEnum eventType)
    {
        return eventType == ServerEventTypesEnum.ApplicationStatus;
    }

    [Log(AttributePriority = -1)]
    public bool HandleServerMessage(IServerEvent serverEvent, string serializedEvent)
    {
        var eventPayload = _serverMessagePayloadFactory.Build<IServerEventServerMessagePayload>();
        // The cast relies on ShouldRun having selected ApplicationStatus; an event that does not
        // implement IMobileApplicationStatusServerEvent throws InvalidCastException here.
        eventPayload.ServerEvent = CreateMobileApplicationStatusEvent((IMobileApplicationStatusServerEvent)serverEvent);

        var message = _serverMessageBuilder.Build(eventPayload);

        // The using declaration disposes the proxy when the method exits, which comes after the
        // publish has completed.
        using var publisherProxy = ServiceBrokerCache.Instance.GetPublisherProxy("ParserActivities");
        // Reading Result blocks the thread until the publish task ends; a faulted task throws
        // AggregateException and true is not returned.
        var proxyStatus = publisherProxy.Publish(message).Result;

        return true;
    }

    [Log(AttributePriority = -1)]
    private IServerEvent CreateMobileApplicationStatusEvent(IMobileApplicationStatusServerEvent serverEvent)
    {
        var mobileBLEStatusServerEvent =
            (IMobileBLEStatusServerEvent)_serverEventFactory.CreateServerEvent(ServerEventTypesEnum.MobileBLEStatus, serverEvent);

        // The BLE status comes from ApplicationStatus.BleService, and the application's
        // ApplicationId becomes the new event's DeviceId.
        mobileBLEStatusServerEvent.BleServicesStatus = serverEvent.ApplicationStatus.BleService;
        mobileBLEStatusServerEvent.DeviceId = serverEvent.ApplicationStatus.ApplicationId;

        return mobileBLEStatusServerEvent;
    }
}
