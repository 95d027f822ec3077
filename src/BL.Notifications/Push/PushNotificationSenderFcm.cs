/*
 * Sends one push notification through a PushSharp GCM broker, using the server key and URL from
 * the base class's Configuration. SendInternal builds a new broker for each call, attaches success
 * and failure handlers, starts the broker and queues one notification built from the input's
 * message, recipients and priority. It then stops the broker, logs the payload, and detaches the
 * handlers in a finally block. When feedback handling is requested, failures caused by expired
 * device subscriptions become feedback records that are passed to the base class's
 * SetFeedbackResult.
 */
using System;
using System.Linq;
using PostSharp.Patterns.Diagnostics;
using PushSharp.Google;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;
using LORRITOR.Zeus.Core.Model.Extensions;
using Newtonsoft.Json.Linq;

namespace BL.Notifications.Push
{
    public class PushNotificationSenderFcm : PushNotificationSenderBase
    {
        public PushNotificationSenderFcm(IPushNotificationDataAccess pushNotificationDataAccess, IPushNotificationResponseHandler notificationResponseHandler) : base(pushNotificationDataAccess,
            notificationResponseHandler)
        {
        }

        protected override IPushNotificationResult SendInternal(IPushNotificationInputParameters input, PushNotificationSendingOperatingInstucationsDto operatingInstucations)
        {
            IPushNotificationResult res;
            var config = new GcmConfiguration(Configuration.ServerKey) {GcmUrl = Configuration.Url};
            var broker = new GcmServiceBroker(config);

            try
            {
                // Handlers are attached before Start, so that no success or failure event for the
                // queued notification can be missed.
                RegisterToEvents(broker, true, operatingInstucations.HandleFeedback);
                broker.Start();

                var notification = BuildGcmNotification(input);
                broker.QueueNotification(notification);

                // Stop comes before the handlers are detached, so that callbacks for the queued
                // notification can still reach this class.
                broker.Stop();
                LogPushMessage(input, notification.ToString());
            }
            finally
            {
                // Sits in finally, so the handlers are detached even when Start, QueueNotification
                // or Stop throws.
                RegisterToEvents(broker, false, operatingInstucations.HandleFeedback);
            }

            // The result is a fresh instance taken from the IoC container; nothing in this method
            // sets a value on it.
            res = IocManager.Instance.Resolve<IPushNotificationResult>();

            return res;
        }

        private GcmNotification BuildGcmNotification(IPushNotificationInputParameters input)
        {
            var notif = new GcmNotification {Notification = BuildNotificationData(input.Message)};                

            // Several recipients go to RegistrationIds. Otherwise the single recipient goes to To,
            // and First needs at least one entry in the list.
            if (input.PushData.HasMultipleRecipients())
            {
                notif.RegistrationIds = input.PushData.Recipients;
            }
            else
            {
                notif.To = input.PushData.Recipients.First();
            }                

            notif.Priority = GetGcmNotificationPriority(input.Message.Priority);

            return notif;
        }

        /// <summary>
        /// Medium maps to Normal and High maps to High. Every other value returns null, which
        /// leaves the message priority unset.
        /// </summary>
        private GcmNotificationPriority? GetGcmNotificationPriority(
            PushNotificationInputMessagePriority messagePriority)
        {
            // https://firebase.google.com/docs/cloud-messaging/concept-options#communication_options
            switch (messagePriority)
            {
                case PushNotificationInputMessagePriority.Medium:
                    return GcmNotificationPriority.Normal;
                case PushNotificationInputMessagePriority.High:
                    return GcmNotificationPriority.High;
                default:
                    return null;
            }
        }
    

        private JObject BuildNotificationData(IPushNotificationInputMessage inputMessage)
        {
            var json = PushNotificationAndroidMessageDataNotification.FromInputMessage(inputMessage);
            // A null payload leaves the notification's Notification property null.
            if (json == null)
                return null;

            return json.ToJsonObject();
        }
        

        private void GcmBroker_OnNotificationSucceeded(GcmNotification notification)
        {
            // The check keeps the message string from being built unless debug logging is on.
            if (Logger.DefaultLoggerDebugMode)
            {
                Logger.Debug($"Push notification succeeded: {notification}");
            }
        }

      
        void GcmBroker_OnNotificationFailedNoFeedback(PushSharp.Google.GcmNotification notification, AggregateException exception)
        {
            Logger.Error(exception,
                        $"GcmBroker_OnNotificationFailed",
                        notification);

            
        }

        /// <summary>
        /// Logs the failure in the same way as the no-feedback handler, then turns any expired
        /// subscriptions into feedback.
        /// </summary>
        void GcmBroker_OnNotificationFailedWithFeedback(PushSharp.Google.GcmNotification notification, AggregateException exception)
        {
            Logger.Error(exception,
                        "GcmBroker_OnNotificationFailed",
                        notification);

            
            HandleNotificationFailedException(notification, exception);
        }

        private void RegisterToEvents(GcmServiceBroker broker, bool register, bool handleFeedback)
        {
            // The 'if' statement is just to ensure we register and unregister to events just once and as needed.
            if (register)
            {
                // Removing the handlers first means a repeated registration cannot attach them
                // twice. Removing a handler that was never attached has no effect.
                RegisterToEvents(broker, false, handleFeedback);

                if (handleFeedback)
                {
                    broker.OnNotificationFailed += GcmBroker_OnNotificationFailedWithFeedback;
                }
                else
                {
                    broker.OnNotificationFailed += GcmBroker_OnNotificationFailedNoFeedback;
                }
                broker.OnNotificationSucceeded += GcmBroker_OnNotificationSucceeded;
            }
            else
            {
                // handleFeedback must be the same value that was used to register. Otherwise the
                // wrong failure handler is removed and the attached one stays on the broker.
                if (handleFeedback)
                {
                    broker.OnNotificationFailed -= GcmBroker_OnNotificationFailedWithFeedback;
                }
                else
                {
                    broker.OnNotificationFailed -= GcmBroker_OnNotificationFailedNoFeedback;
                }
                broker.OnNotificationSucceeded -= GcmBroker_OnNotificationSucceeded;
            }
        }
        
        private void HandleNotificationFailedException(PushSharp.Google.GcmNotification notification, AggregateException aggregateEx)
        {
            // Every inner exception returns true, so Handle never rethrows. Only
            // DeviceSubscriptionExpiredException produces a feedback record.
            aggregateEx.Handle(ex =>
            {
                // See what kind of exception it was to further determine logic.
                if (!(ex is PushSharp.Core.DeviceSubscriptionExpiredException))
                    return true;
                {
                    var expiredException = (PushSharp.Core.DeviceSubscriptionExpiredException) ex;
                    var oldId = expiredException.OldSubscriptionId;
                    
                    // Each expired subscription yields one record that carries this sender's
                    // PushType, the old subscription id as the token, and the exception text.
                    var feedbackData = IocManager.Instance.Resolve<IPushNotificationFeedbackData>();
                    feedbackData.PushType = PushType;
                    feedbackData.Token =  oldId;
                    feedbackData.AdditionalData = expiredException.ToString();
                    SetFeedbackResult(feedbackData);
                }

                // Mark it as handled
                return true;
            });
        }
    }
}
