/*
 * Takes service-broker notification messages and sends each one as an email, SMS or push alert,
 * depending on its notification type. The untyped HandleMessage checks the header type and
 * converts the payload, then the typed overload sends it through one of the three senders. The
 * email and SMS senders subscribe notif_ErrorRetriesCompleted to their retry-failure events. That
 * handler turns a failed delivery into a communication-error alert, which PublishError posts to
 * the "AlertHandlerRePost" publisher. The senders log the exceptions they catch instead of
 * rethrowing them.
 */
using System;
using ADLResources;
using BL.Notifications.AlertNotificationMessages;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums;
using AdlEventModel = WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Notifications.NotificationConsumer
{
    public class NotificationHandlerConsumer : IServiceBrokerMessageConsumerBlMessageHandler<INotificationMessagePayload>
    {
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
        private readonly IPushNotificationHandler _pushNotificationHandler;
        
        private readonly ITimeZoneEventHandler _timeZoneEventHandler;
        private readonly IServerMessageBuilder _serverMessageBuilder;
        protected readonly Logger Logger = new Logger(typeof(NotificationHandlerConsumer), WeRLogicalUnit.NotificationHandlerCpApplication);

        public static string RegistrationName = "NotificationHandler";

        /// <summary>
        /// Turns a generic IServerMessagePayload into the typed notification payload for the typed
        /// HandleMessage overload.
        /// </summary>
        private readonly ServiceBrokerMessageConverter<INotificationMessagePayload> _messageNotificationPayloadConverterAlert = new ServiceBrokerMessageConverter<INotificationMessagePayload>();

        public NotificationHandlerConsumer(IServerMessagePayloadFactory serverMessagePayloadFactory,
            IPushNotificationHandler pushNotificationHandler,
            ITimeZoneEventHandler timeZoneEventHandler,
            IServerMessageBuilder serverMessageBuilder)
        {
            _serverMessagePayloadFactory = serverMessagePayloadFactory;
            _pushNotificationHandler = pushNotificationHandler;
            _timeZoneEventHandler = timeZoneEventHandler;
            _serverMessageBuilder = serverMessageBuilder;
        }

        /// <summary>
        /// Returns NotHandled when the header carries a different message type. It also returns
        /// NotHandled when conversion or handling throws, after logging the exception.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
        {
            try
            {
                if (message.Header.MessageType == ServerMessageTypes.AlertNotificationHandler)
                {
                    return HandleMessage(_messageNotificationPayloadConverterAlert.GetMessage(message));
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, nameof(HandleMessage));
            }

            return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.NotHandled };
        }

        /// <summary>
        /// A NotificationType that matches none of the three cases sends nothing but still returns
        /// Ok. Only the push path uses AlrtGroupType and AlertIdDb.
        /// </summary>
        public MessageConsumerResponse HandleMessage(INotificationMessagePayload message)
        {
            switch (message.NotificationType)
            {
                case AdlEventModel.NotificationTypes.Email:
                    SendEmailMsg(message.CpId.ToString(), message.AlrtSubType, message.AlertDateTime,
                        message.Severity, message.GenericParam, message.DeviceLabel, message.AlertMsg);
                    break;
                case AdlEventModel.NotificationTypes.SMS:
                    SendSmsMsg(message.CpId.ToString(), message.AlrtSubType, message.AlertDateTime, message.Severity,
                        message.GenericParam, message.DeviceLabel, message.AlertMsg);
                    break;
                case AdlEventModel.NotificationTypes.Push:
                    SendPushMsg(message.CpId.ToString(), message.AlrtGroupType, message.AlrtSubType, message.AlertDateTime, message.Severity,
                        message.GenericParam, message.DeviceLabel, message.AlertIdDb, message.AlertMsg);
                    break;
            }
            return MessageConsumerResponse.CreateOk();
        }

        private void SendSmsMsg(string cpId, AdlEventModel.E_AlertType alrtType, DateTime dateTime, string severity, string parameter, string deviceLabel, IAlertMsg alertMsg = null)
        {
            // ret stays 0 for an unknown alert type and when Send throws. The error log after the
            // using block therefore fires only when Send actually returned a nonzero status.
            int ret = 0;
            if (alrtType == AdlEventModel.E_AlertType.AlertUnknown)
            {
                Logger.Warn($"SendSmsMsg() ERROR!! sending alert with Unknown type!. cpId={cpId}, parameter={parameter}, deviceLabel={deviceLabel}", true, nameof(SendSmsMsg));
            }
            else
            {
                using (SmsCls notif = new SmsCls())
                {
                    try
                    {
                        notif.SetParameters(cpId, alrtType, dateTime, severity, parameter, deviceLabel);
                        // Subscribing before Send is what lets retry failures raised during
                        // sending reach notif_ErrorRetriesCompleted. The subscription lasts only
                        // as long as this using block.
                        notif.SmsFailed += new EventHandler<RetriesCompletedEventArgs>(notif_ErrorRetriesCompleted);
                        ret = notif.Send(cpId, alrtType, alertMsg);

                        // A nonzero status is logged here at Info level and logged again as an
                        // error after the using block.
                        if (ret != 0)
                        {
                            Logger.Info("Sms status: " + ret.ToString());
                        }
                    }
                    catch (Exception e)
                    {
                        // TryParse leaves panelId at 0 when cpId is not numeric, so the error is
                        // still logged with a panel id of 0.
                        int.TryParse(cpId, out int panelId);
                        Logger.Error(e, nameof(SendSmsMsg), panelId,
                            $"Error sending SMS message for {cpId}", cpId, alrtType);
                    }
                }
            }
            if (ret != 0)
            {
                int.TryParse(cpId, out int panelId);
                Logger.ErrorWithoutException(nameof(SendSmsMsg), panelId,
                        $"Error sending SMS message for {cpId}", cpId, alrtType);
            }
         }

        private void SendPushMsg(string cpId, AdlEventModel.eAlertGroupType alrtGroupType, AdlEventModel.E_AlertType alertType, 
            DateTime dDt, string severity, string parameter, string deviceLabel, int alertIdDb, IAlertMsg alertMsg = null)
        {
            try
            {
                // int.Parse throws for a non-numeric cpId. The catch below logs it, and no push is
                // sent.
                var pushAlertInput = new PushAlertMessageInputParametersDto
                {
                    PanelId = int.Parse(cpId),
                    AlertType = alrtGroupType,
                    SpecificAlertType = alertType,
                    dDt = dDt,
                    Severity = severity,
                    Parameter = parameter,
                    DeviceLabel = deviceLabel,
                    AlertIdDb = alertIdDb,
                    AlertMsg = alertMsg,
                };

                // SmsPushCls is used here only to build the message body text. It is disposed
                // before the push handler is called.
                using (SmsPushCls notif = new SmsPushCls())
                {
                    notif.SetParameters(cpId, alertType, dDt, severity, parameter, deviceLabel);
                    pushAlertInput.MessageBody = notif.GetMessage(alertMsg);
                }
                _pushNotificationHandler.SendPushNotificationAlert(pushAlertInput);

            }
            catch (Exception e)
            {
                Logger.Error(e, "Errors sending push");
            }
        }

        private void SendEmailMsg(string cpId, AdlEventModel.E_AlertType alertType, DateTime dateTime, string severity, string parameter, string deviceLabel, IAlertMsg alertMsg = null)
        {
            // Unknown alert types return before any EmailCls is created, so nothing is sent and no
            // retry event can be raised.
            if (alertType == AdlEventModel.E_AlertType.AlertUnknown)
            {
                Logger.Warn("SendEmailMsg() WARNING! Ignore message " + alertType.ToString() + " for cpId=" + cpId + " deviceLabel=" + deviceLabel, true, nameof(SendEmailMsg));
                return;
            }

            using (EmailCls notif = new EmailCls())
            {
                try
                {
                    // The event is attached before FillAdresses and send, so failures during
                    // either step reach notif_ErrorRetriesCompleted.
                    notif.RetriesCompleted += new EventHandler<RetriesCompletedEventArgs>(notif_ErrorRetriesCompleted);
                    notif.FillAdresses(cpId, alertType, alertMsg);
                    notif.SetParameters(cpId, alertType, dateTime, severity, parameter, deviceLabel);

                    int ret = notif.send(alertMsg);
                    if (ret != 0)
                    {
                        Logger.Info("Error " + ret.ToString() + "sending email");
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, @"Error sending email: " + e.Message);
                }
            }
         }

        private void notif_ErrorRetriesCompleted(object sender, RetriesCompletedEventArgs e)
        {
            // The cast throws unless the sender derives from MessageBase. Senders that are not
            // EmailCls have their failed object reported through ToString and are labelled as SMS
            // failures.
            MessageBase notif = (MessageBase)sender;
            string dest = "";
            string error = "";
            if (notif is EmailCls)
            {
                // For email, objectFailed is cast to MailMessage, and the recipient list becomes
                // the destination text.
                dest = ((System.Net.Mail.MailMessage)e.objectFailed).To.ToString();
                error = "RETRIES_FAILED_EMAIL";
            }
            else
            {
                dest = e.objectFailed.ToString();
                error = "RETRIES_FAILED_SMS";
            }

            // int.Parse throws for a non-numeric CpId. Any exception here surfaces inside the
            // sender's Send or send call that raised the event.
            PublishError(int.Parse(notif.CpId), AdlEventModel.E_AlertType.CommunicationErrors, error, dest);
        }

        private void PublishError(int panelId, AdlEventModel.E_AlertType alertType, string alertText, string data)
        {
            // The publisher proxy is disposed when the using block ends, after the blocking
            // publish below has completed.
            using (var publisher = ServiceBrokerCache.Instance.GetPublisherProxy("AlertHandlerRePost"))
            {
                var message = _serverMessagePayloadFactory.Build<IAlertServerMessagePayload>();
                // The time-zone handler supplies the panel and server timestamps copied into the
                // message below.
                var timeInfo = _timeZoneEventHandler.HandleEventTimeZone(panelId);
                message.iCpId = panelId;
                message.eAlrtGroupType = (int)AdlEventModel.eAlertGroupType.AlertCommErrors;
                message.eAlrtSubType = (int)alertType;
                message.sAlertTxt = alertText;
                message.iAlertState = (int)AdlEventModel.eAlertState.On;
                // The alert date is the server's local DateTime.Now, not one of the panel times
                // taken from timeInfo.
                message.dAlrtDt = DateTime.Now;
                message.sDeviceLabel = "ControlPanel";
                message.iDvRoomId = 0;
                message.sSvrt = data;
                message.sMsgPrm = "";
                // SMS and mail flags are cleared so that the reposted communication-error alert
                // itself asks for neither SMS nor email delivery.
                message.bSendSms = false;
                message.bSendMail = false;
                message.bSetBypass = false;
                message.PanelTime = timeInfo.PanelTime;
                message.PanelUtcTime = timeInfo.PanelUtcTime;
                message.ServerTime = timeInfo.ServerTime;
                message.ServerUtcTime = timeInfo.ServerUtcTime;
                var serverMessage = _serverMessageBuilder.Build(message);
                // .Result blocks until the publish task finishes. Its result is discarded, and a
                // faulted task throws an AggregateException here.
                _ = publisher.Publish(serverMessage).Result;
            }
        }

        /// <summary>
        /// Dispose is empty; the consumer holds no disposable state of its own, and each sender
        /// object is disposed inside its own method.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
