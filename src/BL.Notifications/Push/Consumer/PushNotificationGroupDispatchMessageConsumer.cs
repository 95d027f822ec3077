/*
 * Receives service broker messages about push notifications and passes them on to an injected push
 * notification handler. The untyped HandleMessage reads the header's message type, converts the
 * payload to the matching typed interface and calls the typed overload. Panel dispatch messages
 * send a push to a range of panels, and feedback messages fetch push feedback for such a range.
 * Each typed overload logs any exception from the handler and answers Nack, and otherwise answers
 * Ok. Any other message type is returned to the sender without calling the handler.
 */
using System;
using BL.Notifications.Enums;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using ServiceBroker.Infrastructure.Interfaces.Routing;
using ADLResources;
using WeR.Infrastructure.Attributes.Logging;
using WeR.Infrastructure.Interfaces.Logging;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Notification.Gateway;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Notifications.Push.Consumer;

public class PushNotificationGroupDispatchMessageConsumer : IServiceBrokerMessageConsumerBlMessageHandler<IPushNotificationPanelGroupsServerMessagePayload>, IServiceBrokerMessageConsumerBlMessageHandler<IPushNotificationFeedbackServerMessagePayload> 
{
    private readonly IPushNotificationHandler _pushNotificationHandler;

    public static string RegistrationName = "PushNotificationGroupDispatchMessageConsumer";
    private readonly Logger _logger = new Logger(typeof(PushNotificationGroupDispatchMessageConsumer), WeRLogicalUnit.Notification);
    /// <summary>
    /// Each payload type has its own converter, created once per consumer instance and reused for
    /// every message.
    /// </summary>
    private readonly ServiceBrokerMessageConverter<IPushNotificationPanelGroupsServerMessagePayload> _messagePayloadConverterPushNotificationPanelGroups = new ServiceBrokerMessageConverter<IPushNotificationPanelGroupsServerMessagePayload>();
    private readonly ServiceBrokerMessageConverter<IPushNotificationFeedbackServerMessagePayload> _messagePayloadConverterPushNotificationFeedback = new ServiceBrokerMessageConverter<IPushNotificationFeedbackServerMessagePayload>();

    [ExcludeStats]
    public PushNotificationGroupDispatchMessageConsumer(IPushNotificationHandler pushNotificationHandler)
    {
        _pushNotificationHandler = pushNotificationHandler;
    }

    public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
    {
        switch (message.Header.MessageType)
        {
            case ServerMessageTypes.PushNotificationPanelDispatch:
                return HandleMessage(_messagePayloadConverterPushNotificationPanelGroups.GetMessage(message));
            case ServerMessageTypes.PushNotificationFeedback:
                return HandleMessage(_messagePayloadConverterPushNotificationFeedback.GetMessage(message));
            // This is reached only for types other than the two above, which are answered with
            // ReturnToSender rather than Ok or Nack.
            default:
                return new MessageConsumerResponse
                {
                    ResponseType = MessageConsumerResponseTypes.ReturnToSender
                };
        }
    }

    public MessageConsumerResponse HandleMessage(IPushNotificationFeedbackServerMessagePayload message)
    {
        try
        {
            // Passes the application, push type and panel range from StartPanelId to EndPanelId;
            // any return value of the handler is ignored.
            _pushNotificationHandler.GetPushNotificationFeedback(message.ApplicationId, message.PushType, message.StartPanelId, message.EndPanelId);
        }
        catch (Exception e)
        {
            // The exception is caught here, so it does not leave HandleMessage and the broker
            // receives a Nack instead.
            _logger.Error(e);
            return MessageConsumerResponse.Nack();
        }

        return MessageConsumerResponse.CreateOk();
    }

    public MessageConsumerResponse HandleMessage(IPushNotificationPanelGroupsServerMessagePayload message)
    {
        try
        {
            // Has the same shape as the feedback overload, but sends the push to the panel range.
            _pushNotificationHandler.SendPushPushNotificationToPanelGroup(message.ApplicationId, message.PushType, message.StartPanelId, message.EndPanelId);
        }
        catch (Exception e)
        {
            _logger.Error(e);
            return MessageConsumerResponse.Nack();
        }

        return MessageConsumerResponse.CreateOk();
    }

    /// <summary>
    /// Empty, so disposing the consumer releases nothing, including the handler passed to the
    /// constructor.
    /// </summary>
    public void Dispose()
    {
    }
} 
