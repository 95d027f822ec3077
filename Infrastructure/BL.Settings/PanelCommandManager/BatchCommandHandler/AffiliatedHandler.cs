using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using WeR.Infrastructure.Communication.Affiliated;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.SystemParameters;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    /// <summary>
    /// The affiliated alarm centre's API over HTTP. A connection setting (the default one is "AffiliatedDefault") is the
    /// system parameter Url of the caller "Affiliated" with the setting's name as identifier
    /// (e.g. Affiliated__AffiliatedDefault__Url=http://127.0.0.1:8080/). Alarms are posted to alarms/{csNumber} (a static
    /// broadcast to broadcasts/{csNumber}) with the message as their body; accounts are accounts/{account} (GET: does it
    /// exist; POST accounts: create; POST .../activate; PUT .../phones: the paired device's mobile phone number), with JSON
    /// bodies. An answer of status 2xx is success; any other answer, or none, is failure.
    /// </summary>
    public class AffiliatedHandler : IAffiliatedHandler
    {
        private const string CallerName = "Affiliated";
        private const string DefaultConfiguration = "AffiliatedDefault";
        private static readonly HttpClient Client = new HttpClient();
        private readonly Logger _logger = new Logger(typeof(AffiliatedHandler), WeRLogicalUnit.AffiliatedTransmitter);
        private readonly ISystemParametersManager _systemParametersManager = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<ISystemParametersManager>();

        public bool SendAffiliatedAlarmApi(string affiliatedConfiguration, string csNumber, string message, bool isStBroadcast)
        {
            return Send(affiliatedConfiguration, HttpMethod.Post, (isStBroadcast ? "broadcasts/" : "alarms/") + Uri.EscapeDataString(csNumber ?? string.Empty), message);
        }

        public bool IsAccountExist(string account) => Send(null, HttpMethod.Get, "accounts/" + Uri.EscapeDataString(account), null);

        public bool AccountCreate(AffiliatedAccountCreateRequestParameters parameters) => Send(null, HttpMethod.Post, "accounts", JsonConvert.SerializeObject(parameters));

        public bool ActivateAccount(string account) => Send(null, HttpMethod.Post, "accounts/" + Uri.EscapeDataString(account) + "/activate", null);

        public bool UpdateMobilePhoneNumber(AffiliatedMobilePhoneNumberHandlerRequestParameters parameters)
        {
            return Send(null, HttpMethod.Put, "accounts/" + Uri.EscapeDataString(parameters.Account) + "/phones", JsonConvert.SerializeObject(parameters));
        }

        private bool Send(string configuration, HttpMethod method, string path, string body)
        {
            configuration = string.IsNullOrEmpty(configuration) ? DefaultConfiguration : configuration;
            if (!_systemParametersManager.Get(new SystemParameterKey("Url", CallerName, configuration), out string url) || string.IsNullOrEmpty(url))
            {
                _logger.ErrorWithoutException(nameof(Send), $"No Url for the alarm centre connection {configuration}");
                return false;
            }

            try
            {
                using var request = new HttpRequestMessage(method, url.TrimEnd('/') + "/" + path);
                if (body != null)
                {
                    request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                }
                using var response = Client.Send(request);
                _logger.Info(nameof(Send), $"{method} {request.RequestUri}: {(int)response.StatusCode}");
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is UriFormatException)
            {
                _logger.Error(ex, nameof(Send), $"{method} {url} {path}");
                return false;
            }
        }
    }
}
