/*
 * Sends push notifications to Apple devices through the PushSharp APNs broker and checks Apple's
 * feedback service for stale device tokens. SendInternal loads the certificate from the configured
 * path and builds one notification per recipient, all sharing one JSON payload. It queues them on
 * a broker whose success and failure handlers collect responses into a bag, then stops the broker
 * and passes the resulting token actions to the response handler. CheckFeedbackInternal uses the
 * same certificate with a FeedbackService whose event is attached only while Check runs. Both
 * paths use the production environment.
 */
using BL.Notifications.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PostSharp.Aspects;
using PushSharp.Apple;
using WeR.Infrastructure.Aspects;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Interfaces.Notification;
using System;

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Logging;

namespace BL.Notifications.Push
{
    public class PushNotificationSenderApns : PushNotificationSenderBase
  {
    public PushNotificationSenderApns(IPushNotificationDataAccess pushNotificationDataAccess, IPushNotificationResponseHandler notificationResponseHandler) : base(pushNotificationDataAccess, notificationResponseHandler)
    {

    }
  
    [LogContextAspect]
    protected override IPushNotificationResult SendInternal(IPushNotificationInputParameters input, PushNotificationSendingOperatingInstucationsDto operatingInstucations)
    {
      // Throws BaseServerException before any broker is created if the certificate file is
      // missing.
      byte[] certificateFileContent = this.GetCertificateFileContent();
      ApnsConfiguration apnsConfiguration = new ApnsConfiguration(ApnsConfiguration.ApnsServerEnvironment.Production, certificateFileContent, Configuration.CertificatePassword, false);

      var notifications = BuildApnsNotification(input);

      var apnsBroker = new ApnsServiceBroker(apnsConfiguration);
      // The broker's handlers can fire concurrently from its worker threads, so responses are
      // collected in a thread-safe bag.
      var notificationResponses = new ConcurrentBag<ApnsPushNotificationResponseDto>();
      try
      { 
        apnsBroker.OnNotificationSucceeded += (notification) =>
        {
          Logger.Info("BrokerOnOnNotificationSucceeded", "Push Notification success", null, null, notification.ToString(), notification.Payload);
          var notificationResponse = new ApnsPushNotificationResponseDto() { Notification = notification, NotificationResponseActionEnum = PushNotificationResponseActionEnum.None };
          notificationResponses.Add(notificationResponse);

        };

        // Only MissingDeviceToken and InvalidToken map to RemoveToken; any other error leaves the
        // action as None. If any inner exception carries one of those codes, the action becomes
        // RemoveToken, and later exceptions never reset it.
        apnsBroker.OnNotificationFailed += (notification, aggregateEx) =>
        {
          var responseActionEnum = PushNotificationResponseActionEnum.None;
          aggregateEx.Handle(ex =>
          {
            if (ex is ApnsNotificationException exception)
            {
              // Deal with the failed notification
              switch (exception.ErrorStatusCode)
              {
                case ApnsNotificationErrorStatusCode.MissingDeviceToken:
                  responseActionEnum = PushNotificationResponseActionEnum.RemoveToken;
                  break;

                case ApnsNotificationErrorStatusCode.InvalidToken:
                  responseActionEnum = PushNotificationResponseActionEnum.RemoveToken;
                  break;
              }
            }

            // Returning true marks every inner exception as handled, so Handle never rethrows and
            // the response is always recorded and logged.
            return true;
          });
          var notificationResponse = new ApnsPushNotificationResponseDto() { Notification = notification, NotificationResponseActionEnum = responseActionEnum };
          notificationResponses.Add(notificationResponse);
          Logger.Error(aggregateEx, "BrokerOnOnNotificationFailed", notification, notification.Payload.ToString());
        };

        //  start it
        apnsBroker.Start();

        //  now push something to it...
        foreach (var notification in notifications)
        {
          apnsBroker.QueueNotification(notification);

        }
      }
      finally
      {
        // Stop(false) lets queued notifications finish before returning, so the bag is complete
        // when it is read below. Because this runs in finally, the collected actions are still
        // handed off even if Start or queuing threw.
        apnsBroker.Stop(false);
         
        var responseActions = new PushNotificationResponseActionItemDtoCollection();
        foreach (var notificationResponse in notificationResponses)
        {
          var responseAction = new PushNotificationResponseActionItemDto()
          {
            Action = notificationResponse.NotificationResponseActionEnum,
            Token = notificationResponse.Notification.DeviceToken,
            AdditionalData = notificationResponse.Notification.ToString()
          };
          responseActions.AddOrUpdate(responseAction);
        }
         // Actions are reported under the Iphone push type, whatever the recipient list contained;
         // with no recipients the collection is empty.
         NotificationResponseHandler.HandleTokenResponseActions(PushTypes.Iphone, responseActions);
        Logger.Info("PushNotification- Response", responseActions.ToLogString());
      }

      // The result is a freshly resolved instance and is not filled from the responses gathered
      // above.
      return IocManager.Instance.Resolve<IPushNotificationResult>();
    }
    [LogContextAspect]
    private byte[] GetCertificateFileContent()
    {
      string filename = this.Configuration.Path;
      if (!System.IO.File.Exists(filename))
        throw new BaseServerException(string.Format("Certificate file not found: {0}", filename));
      return File.ReadAllBytes(filename);
    }

    [LogContextAspect]
    private List<ApnsNotification> BuildApnsNotification(IPushNotificationInputParameters input)
    {
      var results = new List<ApnsNotification>();
      // The payload is built once, and the same JObject instance is assigned to every
      // notification.
      var payload = GetNotificationPayload(input);
      foreach (var r in input.PushData.Recipients)
      {
        // Each recipient string is used directly as the device token.
        var notification = new ApnsNotification(r);
        notification.Payload = payload;
        results.Add(notification);
      }
      return results;
    
    }
    [LogContextAspect]
    private JObject GetNotificationPayload(IPushNotificationInputParameters input)
    {
      return JObject.FromObject(PushNotificationIphoneMessage.FromInputMessage(input));
      
    }
    [LogContextAspect]
    protected override void CheckFeedbackInternal(IPushFeedbackInputParameters input)
    {
      byte[] certificateFileContent = this.GetCertificateFileContent();
      FeedbackService feedbackService = new FeedbackService(new ApnsConfiguration(ApnsConfiguration.ApnsServerEnvironment.Production, certificateFileContent, this.Configuration.CertificatePassword));
      try
      {
        // Handlers are attached before Check so feedback raised during it reaches
        // OnFeedbackReceived; the finally block detaches them even if Check throws.
        this.RegisterToEvents(feedbackService, true);
        feedbackService.Check();
      }
      finally
      {
        this.RegisterToEvents(feedbackService, false);
      }
    }
    [LogContextAspect]
    private void OnFeedbackReceived(string deviceToken, DateTime timestamp)
    {
      IPushNotificationFeedbackData data = IocManager.Instance.Resolve<IPushNotificationFeedbackData>();
      data.PushType = this.PushType;
      data.Token = deviceToken;
      // The timestamp is formatted with the current culture's default DateTime format.
      data.AdditionalData = string.Format("Device last seen on: {0}", timestamp);
      this.SetFeedbackResult(data);
    }

    [LogContextAspect]
    private void RegisterToEvents(FeedbackService service, bool register)
    {
      if (register)
      {
        // Removing first keeps a repeated register call from subscribing the handler twice.
        // Delegate removal matches on target and method, so the new delegate instance removes the
        // one added earlier.
        this.RegisterToEvents(service, false);
        service.FeedbackReceived += new FeedbackService.FeedbackReceivedDelegate(this.OnFeedbackReceived);
      }
      else
        service.FeedbackReceived -= new FeedbackService.FeedbackReceivedDelegate(this.OnFeedbackReceived);
    }
  }
}
