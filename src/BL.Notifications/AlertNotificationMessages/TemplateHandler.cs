/*
 * Builds alert emails from localized mail-template resources and sends them over SMTP. The static
 * constructor resolves the data-access services and then creates the single instance. That
 * instance's private constructor reads the SMTP settings from system parameters, builds the
 * language id/locale maps, loads the MailTemplate resources and starts a timer that reloads them.
 * GetTemplate reads the subject and body for a locale, vendor and service package under a lock
 * that it shares with the reload. The Send overloads all end in one path: build a MailMessage, add
 * the recipients, let an optional callback adjust the message, then log and send it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net;
using System.Text;
using System.Timers;
using System.Globalization;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.TimerUtils;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.SystemParameters;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Interfaces.Resources;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums.Resources;

namespace BL.Notifications.AlertNotificationMessages
{
    public class TemplateHandler
    {
        static readonly IResourceLocalizedDataAccess _resourceLocalizedDataAccess;
        static readonly IADLUserDataAccess _usersDataManager;
        static readonly ISystemParametersManager _systemParametersManager;
        static Dictionary<int, string> _mapLanguageIdToLocale;
        static Dictionary<string, int> _mapLanguageLocaleToId;
        readonly ITimerComponent _timerComponent;
        int _refreshInterval;

        private const string CallerIdentifier = "Default";
        private const string CallerName = "AlertMailTemplate";

        /// <summary>
        /// The services and dictionaries are assigned before the instance is created, because the
        /// private constructor reads all of them. Any exception thrown while building the instance
        /// reaches callers as a TypeInitializationException when they first touch the type.
        /// </summary>
        static TemplateHandler()
        {
            _resourceLocalizedDataAccess = IocManager.Instance.Resolve<IResourceLocalizedDataAccess>();
            _usersDataManager = IocManager.Instance.Resolve<IADLUserDataAccess>();
            _systemParametersManager = IocManager.Instance.Resolve<ISystemParametersManager>();
            _mapLanguageIdToLocale = new Dictionary<int, string>();
            _mapLanguageLocaleToId = new Dictionary<string, int>();
            MailSenderAddress = string.Empty;
            MailFormat = string.Empty;
            SmtpServer = string.Empty;
            Passwd = string.Empty;
            User = string.Empty;
            instance = new TemplateHandler();
        }

        private readonly Logger _loggerMail = new Logger(typeof(TemplateHandler), WeRLogicalUnit.MailSender);
        
        /// <summary>
        /// The reload swaps in a whole new collection rather than changing it in place. Readers and
        /// the reload both lock _resourceSyncObject, so a reader sees either the old set or the new
        /// one.
        /// </summary>
        ResourceLocalizedValueDtoCollection _localizedResources = new ResourceLocalizedValueDtoCollection();
        object _resourceSyncObject = new object();

        private static string MailSenderAddress;
        private static string MailFormat;
        private static string SmtpServer;
        private static int SmtpPort;
        private static bool EnableSsl;
        private static string Passwd;
        private static string User;

        private static TemplateHandler instance;

        public static TemplateHandler Instance
        {
            get
            {
                return instance;
            }
        }
        
        private TemplateHandler()
        {
            SystemParameterKey key = new SystemParameterKey(){CallerIdentifier = CallerIdentifier, CallerName = CallerName};
            SystemParameterData data = new SystemParameterData() { SystemParameterKey = key };
            // Each setting is optional. A missing key or a null value leaves the default set by
            // the static constructor: empty strings, port 0 and SSL off.
            var sysParams = _systemParametersManager.LoadDefenition(data);
            SystemParameterData parameterData = sysParams.FirstOrDefault(o => o.SystemParameterKey.ParameterKey == "EnableSsl");
            // The match ignores case, so "TRUE" turns SSL on, while "yes" or "1" leave it off.
            if (parameterData != null && parameterData.Value != null && parameterData.Value.Equals("true", StringComparison.CurrentCultureIgnoreCase))
            {
                EnableSsl = true;
            }
            parameterData = sysParams.FirstOrDefault(o => o.SystemParameterKey.ParameterKey == "SmtpPort");
            if (parameterData != null && parameterData.Value != null)
            {
                // If the value does not parse, TryParse writes 0 into SmtpPort rather than leaving
                // the previous value.
                Int32.TryParse(parameterData.Value, out SmtpPort);
            }
            parameterData = sysParams.FirstOrDefault(o => o.SystemParameterKey.ParameterKey == "User");
            if (parameterData != null && parameterData.Value != null)
            {
                User = parameterData.Value;
            }
            parameterData = sysParams.FirstOrDefault(o => o.SystemParameterKey.ParameterKey == "Passwd");
            if (parameterData != null && parameterData.Value != null)
            {
                Passwd = parameterData.Value;
            }
            parameterData = sysParams.FirstOrDefault(o => o.SystemParameterKey.ParameterKey == "SmtpServer");
            if (parameterData != null && parameterData.Value != null)
            {
                SmtpServer = parameterData.Value;
            }
            parameterData = sysParams.FirstOrDefault(o => o.SystemParameterKey.ParameterKey == "MailFormat");
            if (parameterData != null && parameterData.Value != null)
            {
                MailFormat = parameterData.Value; 
            }
            parameterData = sysParams.FirstOrDefault(o => o.SystemParameterKey.ParameterKey == "MailSenderAddress");
            if (parameterData != null && parameterData.Value != null)
            {
                MailSenderAddress = parameterData.Value;
            }
            // Both maps are filled from the same list. If a language id or key appears twice, the
            // later entry overwrites the earlier one.
            var languages = _usersDataManager.GetLanguages();
            foreach (var lang in languages)
            {
                _mapLanguageIdToLocale[lang.LanguageId] = lang.LanguageKey;
                _mapLanguageLocaleToId[lang.LanguageKey] = lang.LanguageId;
            }

            // The setting is in minutes and is converted to milliseconds, with 10 passed as the
            // fallback. For example, 10 gives 10 × 1000 × 60 = 600000 ms.
            _refreshInterval = Config.GetSettingByKey("MailTemplateRefreshInterval", 10) * 1000 * 60; // length of cache interval in milsec to be reloaded from DB
            _timerComponent = IocManager.Instance.Resolve<ITimerComponent>();
            // Templates are loaded synchronously before the timer is wired up and started, so
            // GetTemplate has data as soon as the instance exists.
            LoadTemplatesFromDB();
            _timerComponent.Elapsed += new ElapsedEventHandler(_timerComponent_Elapsed);
            _timerComponent.Init(_refreshInterval, true);
        }

        /// <summary>
        /// This runs from the timer, possibly at the same time as GetTemplate calls, which is why
        /// LoadTemplatesFromDB takes the lock.
        /// </summary>
        void _timerComponent_Elapsed(object sender, ElapsedEventArgs e)
        {
            LoadTemplatesFromDB();
        }

        private void LoadTemplatesFromDB()
        {
            lock (_resourceSyncObject)
            {
               _localizedResources = _resourceLocalizedDataAccess.GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum.MailTemplate);
            }
        }

        /// <summary>
        /// Returns an empty string when no resource matches the name, vendor, service package and
        /// language, so a missing template yields an empty subject or body rather than null.
        /// </summary>
        private string GetResource(int languageId, string resourceName,int? vendorId,int? servicePackageId)
        {
            string res;
            lock (_resourceSyncObject)
            {
                var item = _localizedResources.GetResource(resourceName, null, vendorId: vendorId, servicePackageId: servicePackageId, languageId: languageId);
                res = item == null ? string.Empty : item.Value;
            }

            return res;
        }


        /// <summary>
        /// locale.Name must be a key loaded from GetLanguages; any other culture name throws
        /// KeyNotFoundException from the dictionary lookup. The subject comes from the
        /// "AlertMailSubject" resource and the body from the resource named by CallerName.
        /// </summary>
        public MailTemplate GetTemplate(string templateId, CultureInfo locale,int? vendorId, int? servicePackageId)
        {

                MailTemplate newTempl;
                // The body's literal backslash sequences become real line breaks. For example, a
                // stored "Hi\nBye" with a literal backslash-n comes out as two lines.
                newTempl = new MailTemplate { Locale = locale, 
                    Subject = GetResource(_mapLanguageLocaleToId[locale.Name], "AlertMailSubject", vendorId: vendorId, servicePackageId: servicePackageId),
                    Body = GetResource(_mapLanguageLocaleToId[locale.Name], CallerName, vendorId: vendorId, servicePackageId: servicePackageId).Replace("\\r", "\r").Replace("\\n", "\n") };

            return newTempl;
        }

        /// <summary>
        /// Sends a [resources based] mail to a single address
        /// </summary>
        /// <param name="template"></param>
        /// <param name="recipient"></param>
        public void Send(MailTemplate template, string recipient)
        {
            Send(template, new string[] { recipient }, null, null, null);
        }

        /// <summary>
        /// Sends a [resources based] mail to the given addresses
        /// </summary>
        /// <param name="template"></param>
        /// <param name="recipients"></param>
        public void Send(MailTemplate template, string[] recipients)
        {
            Send(template, recipients, null, null, null);
        }

        /// <summary>
        /// Sends a [resources based] mail to the given to, cc and bcc addresses
        /// </summary>
        /// <param name="template"></param>
        /// <param name="to"></param>
        /// <param name="cc"></param>
        /// <param name="bcc"></param>
        public void Send(MailTemplate template, string[] to, string[] cc, string[] bcc)
        {
            Send(template, to, cc, bcc, null);
        }

        public void Send(MailTemplate template, string recipient, TemplateCallbackHandler callback)
        {
            Send(template, new string[] { recipient }, null, null, callback);
        }

        /// <summary>
        /// All the other template overloads end here, with null passed for any recipient list or
        /// callback they do not take.
        /// </summary>
        public void Send(MailTemplate template, string[] to, string[] cc, string[] bcc, TemplateCallbackHandler callback)
        {
            MailMessage mailMessage;

            mailMessage = new MailMessage();
            // An empty MailSenderAddress makes the MailAddress constructor throw before any
            // recipient is added.
            mailMessage.From = new MailAddress(MailSenderAddress);
            mailMessage.Body = template.Body;
            mailMessage.Subject = template.Subject;
            mailMessage.IsBodyHtml = MailFormat.Equals("html", StringComparison.OrdinalIgnoreCase);

            CreateRecipientList(mailMessage.To, to);
            CreateRecipientList(mailMessage.CC, cc);
            CreateRecipientList(mailMessage.Bcc, bcc);

            // The callback runs after the recipients are filled, so it can change the recipients,
            // subject or body before sending.
            if (callback != null)
            {
                callback(template, mailMessage);
            }

            Send(mailMessage);
        }

        /// <summary>
        /// If SmtpServer is empty, the message is neither logged nor sent, and no error is raised.
        /// </summary>
        public void Send(MailMessage mailMessage)
        {
            string host = SmtpServer;

            if (host != null && !String.IsNullOrEmpty(host))
            {
                SmtpClient smtpClient = new SmtpClient(host, SmtpPort);
                smtpClient.EnableSsl = EnableSsl;
                // This resets IsBodyHtml from MailFormat, overriding any value a callback or a
                // direct caller set.
                mailMessage.IsBodyHtml = MailFormat.Equals("html", StringComparison.OrdinalIgnoreCase);
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                // Credentials are set even when User and Passwd are still empty.
                smtpClient.Credentials = new NetworkCredential(User, Passwd);
                // Logging happens before the send, so a message that then fails in smtpClient.Send
                // has still been logged.
                LogMailMessage(mailMessage);
                smtpClient.Send(mailMessage);
            }
        }

        /// <summary>
        /// Only To, From and Body are written; CC and Bcc addresses do not appear in the log.
        /// </summary>
        private void LogMailMessage(MailMessage mailMessage)
        {
            try
            {
                var message = new StringBuilder();

                message.AppendLine(string.Format("TO: {0}", mailMessage.To.ToString()));
                message.AppendLine(string.Format("From: {0}", mailMessage.From.ToString()));
                message.AppendLine(string.Format("Body: {0}", mailMessage.Body));
                
                _loggerMail.Info("SendEmailMessage", message.ToString());
            }
            catch (Exception)
            {
                // A failure to log must not stop the mail from being sent
            }
        }

        /// <summary>
        /// A null or empty array adds nothing. Each address is parsed on its own, so one malformed
        /// entry is written to the console and skipped while the rest are still added.
        /// </summary>
        private void CreateRecipientList(MailAddressCollection ml, string[] recipients)
        {
            if (recipients != null && recipients.Length > 0)
            {
                for (int j = 0; j < recipients.Length; j++)
                {
                    try
                    {
                        ml.Add(new MailAddress(recipients[j]));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Error getting recipients! " + e.Message);
                    }
                }
            }
        }

    }
}
