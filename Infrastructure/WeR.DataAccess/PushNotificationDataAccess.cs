using System.Linq;
using Newtonsoft.Json;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Notification.Push;

namespace WeR.DataAccess
{
    /// <summary>
    /// Reads push service settings and records push services' feedback. LoadConfiguration takes the
    /// object from the IoC container and fills it from the matching row.
    /// SetPushNotificationFeedback sends the whole bulk as one JSON array, expanded by
    /// jsonb_array_elements, so every item goes in with a single INSERT, and ReceivedUtc comes from
    /// the database clock.
    /// </summary>
    public class PushNotificationDataAccess : IPushNotificationDataAccess
    {
        /// <summary>The settings of the push service of the push type and application; null when it has none.</summary>
        public IPushNotificationConfiguration LoadConfiguration(PushNotificationConfigurationLoaderParameters loaderParameters) => SqlDataAccess.QueryFirst(
            "SELECT Url, ServerKey, Path, CertificatePassword FROM PushNotificationConfigurations WHERE PushType = @PushType AND ApplicationId = @ApplicationId",
            r =>
            {
                // Whatever type and lifetime the container registers for
                // IPushNotificationConfiguration is what gets filled and returned.
                var configuration = IocManager.Instance.Resolve<IPushNotificationConfiguration>();
                // The query does not select ApplicationId, so it is copied from the request.
                configuration.ApplicationId = loaderParameters.ApplicationId;
                configuration.Url = r.Value<string>("Url");
                configuration.ServerKey = r.Value<string>("ServerKey");
                configuration.Path = r.Value<string>("Path");
                configuration.CertificatePassword = r.Value<string>("CertificatePassword");
                return configuration;
            }, ("PushType", loaderParameters.PushType.ToString()), ("ApplicationId", loaderParameters.ApplicationId));

        /// <summary>Records what the push service said of the tokens (the bulk's empty places skipped).</summary>
        public void SetPushNotificationFeedback(IPushNotificationFeedbackDataBulk feedbackDataBulk) => SqlDataAccess.Execute(
            "INSERT INTO PushNotificationFeedback (PushType, Token, AdditionalData, ReceivedUtc) " +
            "SELECT r->>'PushType', r->>'Token', r->>'AdditionalData', timezone('utc', now()) FROM jsonb_array_elements(@Feedback::jsonb) r",
            ("Feedback", JsonConvert.SerializeObject(feedbackDataBulk.Where(o => o != null).Select(o => new { PushType = o.PushType.ToString(), o.Token, o.AdditionalData }))));
    }
}
