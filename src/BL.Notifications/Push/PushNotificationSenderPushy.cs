/*
 * Sends a push notification as a JSON POST to the configured server and turns the server's reply
 * into a result object. SendInternal fills an IoC-resolved IWebRequest, BuildPushMessageData
 * supplies its body, and SendPushRequest dispatches it, parses the reply with
 * PushyServerResponseBase.ParseResponse and logs failures. HandlePushResult runs last and sets the
 * final result type from the parsed reply, overwriting any type set earlier, including in the
 * catch block.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Utilities;

namespace BL.Notifications.Push
{
    public class PushNotificationSenderPushy : PushNotificationSenderBase
    {
        private readonly IWebRequestDispatcher _webRequestDispatcher;

        public PushNotificationSenderPushy(IPushNotificationDataAccess pushNotificationDataAccess, IPushNotificationResponseHandler notificationResponseHandler,
            IWebRequestDispatcher webRequestDispatcher) : base(pushNotificationDataAccess, notificationResponseHandler)
        {
            _webRequestDispatcher = webRequestDispatcher;
        }

        protected override IPushNotificationResult SendInternal(IPushNotificationInputParameters input,
            PushNotificationSendingOperatingInstucationsDto operatingInstucations)
        {
            IPushNotificationResult result;

            // A new request object is resolved from the container for each send; the configured
            // Url is a format string whose {0} placeholder receives the server key.
            var provider = IocManager.Instance.Resolve<IWebRequest>();
            provider.ContentType = "application/json";
            provider.Method = "POST";
            provider.Url = string.Format(Configuration.Url, Configuration.ServerKey);
            provider.Data = BuildPushMessageData(input);

            result = SendPushRequest(provider);

            return result;
        }

        private string BuildPushMessageData(IPushNotificationInputParameters input)
        {
            string result;

            var message = PushNotificationAndroidMessage.FromInputMessage(input);

            // Makes sure Data is neither null nor empty before serializing: a missing collection
            // is created, and an empty one gets a single blank key/value entry, so the JSON body
            // carries at least one data entry.
            if (message.Data == null)
            {
                message.Data = new PushNotificationAndroidMessageData();
            }

            if (!message.Data.Any())
            {
                message.Data.Add("", "");
            }

            result = JsonConvert.SerializeObject(message);

            return result;
        }

        private IPushNotificationResult SendPushRequest(IWebRequest webRequest)
        {
            IPushNotificationResult result;

            // The result is resolved before the try block so the catch block and HandlePushResult
            // can still set it when dispatching or parsing throws.
            result = IocManager.Instance.Resolve<IPushNotificationResult>();
            // Stays null if the dispatcher or JObject.Parse throws; HandlePushResult treats a null
            // reply as an error.
            PushyServerResponseBase parsedWebResponse = null;

            try
            {
                string response = _webRequestDispatcher.SendWebRequest(webRequest);
                parsedWebResponse = PushyServerResponseBase.ParseResponse(response);

                // An error reply is only logged here; the result type itself is decided afterwards
                // by HandlePushResult.
                if (parsedWebResponse.ResponseType == PushyServerResponseTypesEnum.Error)
                {
                    Logger.ErrorWithoutException("SendPushRequest", String.Empty,
                        new object[] { webRequest, response, parsedWebResponse });
                }

                FillPushResponseFromPushResponse(result, PushyServerResponseBase.ParseResponse(response));
            }
            catch (Exception e)
            {
                Logger.Error(e, "SendPushRequest", new object[] { webRequest, parsedWebResponse });

                result.ResponseType = PushNotificationResultTypeEnum.Error;
            }

            // Runs on both the success and the exception path and replaces whatever ResponseType
            // was set before it.
            HandlePushResult(result, parsedWebResponse);

            return result;
        }

        /// <summary>
        /// Yields Success only when a reply was parsed and its type is not Error. For example, a
        /// reply without an "error" property gives Success, while a dispatcher exception leaves the
        /// parsed reply null and gives Error.
        /// </summary>
        private void HandlePushResult(IPushNotificationResult result, PushyServerResponseBase parsedWebResponse)
        {
            PushNotificationResultTypeEnum resultType = PushNotificationResultTypeEnum.Success;

            if (parsedWebResponse != null)
            {
                if (parsedWebResponse.ResponseType == PushyServerResponseTypesEnum.Error)
                {
                    resultType = PushNotificationResultTypeEnum.Error;
                }
            }
            else
            {
                resultType = PushNotificationResultTypeEnum.Error;
            }

            result.ResponseType = resultType;
        }

        private void FillPushResponseFromPushResponse(IPushNotificationResult pushNotificationResult, PushyServerResponseBase pushyResponse)
        {
        }
    }
}
