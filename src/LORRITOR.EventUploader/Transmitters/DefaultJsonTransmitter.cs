/*
 * Sends one serialized message per call as an HTTP request to a subscriber-specific endpoint.
 * Every connection setting is read from system parameters keyed by setting name, caller name and
 * SubscriberId, and heartbeat transmitters read the same settings under an "HB_" prefix. Each
 * setting falls back to a default when its parameter is absent and is cached in a field, so
 * SubscriberId and IsHeartbeatTransmitter must be set before the first Transmit. Transmit returns
 * true on 200 or 202 and false on other received status codes. It throws TransmitterException for
 * a missing URL or any failure while sending.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using LORRITOR.EventUploader.Common;
using LORRITOR.EventUploader.Common.Interfaces;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Exceptions.AdditionalData;
using WeR.Infrastructure.SystemParameters;

namespace LORRITOR.EventUploader.Transmitters
{
	public class DefaultJsonTransmitter : ITransmitter<string> 
	{
		private static readonly Logger _logger = new Logger(typeof(DefaultJsonTransmitter), WeRLogicalUnit.Eup);

		private ISystemParametersManager _systemParametersManager;
		/// <summary>
		/// Resolved from the IoC container on first use rather than at construction.
		/// </summary>
		private ISystemParametersManager SystemParametersManager => _systemParametersManager ?? (_systemParametersManager = IocManager.Instance.Resolve<ISystemParametersManager>());

		private string _url;
		private string _contentType;
		private string _method;
		private string _userName;
		private string _password;
		private int? _timeout;
		private bool? _sslCheck;
		private bool? _useCertificate;
		private string _authenticationType;
		private string _certificateSubject;
		private string _certificateStoreName;

		/// <summary>
		/// Client certificates cached across calls and refetched when missing or close to expiry.
		/// </summary>
		X509Certificate2Collection _x509CertificateCollection;

		private const string CallerName = "EUP_DefaultJsonTransmitter";

		private const string UrlKey = "Url";
		private const string ContentTypeKey = "ContentType";
		private const string MethodKey = "Method";
		private const string UserNameKey = "UserName";
		private const string PasswordKey = "Password";
		private const string TimeoutKey = "Timeout";
		private const string SslCheckKey = "SslCheck";
		private const string UseCertificateKey = "UseCertificate";
		private const string AuthenticationTypeKey = "AuthenticationType";
		private const string CertificateSubjectKey = "CertificateSubject";
		private const string CertificateStoreNameKey = "CertificateStoreName";
		/// <summary>
		/// Prepended to each key for heartbeat transmitters, so "Url" is looked up as "HB_Url".
		/// </summary>
		private const string HeartbeatPrefixKey = "HB_";

		private const string DefaultContentType = "application/json";
		private const string DefaultMethod = "POST";
		/// <summary>
		/// 60 seconds, since HttpWebRequest.Timeout is in milliseconds.
		/// </summary>
		private const int DefaultTimeout = 60000;
		private const bool DefaultSslCheck = false;
		private const bool DefaultUseCertificate = false;
		private const string DefaultStoreName = "My";

		private string Url
		{
			get
			{
				// There is no default. While the parameter is missing, _url stays null, the lookup
				// repeats on every read, and Transmit throws.
				if (string.IsNullOrEmpty(_url))
				{
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{UrlKey}" : UrlKey, CallerName, SubscriberId.ToString()), out string url))
					{
						_url = url;
					}
				}
				return _url;
			}
		}

		private string ContentType
		{
			get
			{
				if (string.IsNullOrEmpty(_contentType))
				{
					_contentType = DefaultContentType;
					// Example key for a heartbeat transmitter with SubscriberId 7: name
					// "HB_ContentType", caller "EUP_DefaultJsonTransmitter", id "7".
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{ContentTypeKey}" : ContentTypeKey, CallerName, SubscriberId.ToString()), out string contentType))
					{
						_contentType = contentType;
					}
				}
				return _contentType;
			}
		}

		private string Method
		{
			get
			{
				if (string.IsNullOrEmpty(_method))
				{
					_method = DefaultMethod;
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{MethodKey}" : MethodKey, CallerName, SubscriberId.ToString()), out string method))
					{
						_method = method;
					}
				}
				return _method;
			}
		}

		private string UserName
		{
			get
			{
				if (string.IsNullOrEmpty(_userName))
				{
					// Emptiness is the cache test, so an empty default here means the lookup
					// repeats on every read while the parameter is absent or empty.
					_userName = string.Empty;
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{UserNameKey}" : UserNameKey, CallerName, SubscriberId.ToString()), out string username))
					{
						_userName = username;
					}
				}
				return _userName;
			}
		}

		private string Password
		{
			get
			{
				if (string.IsNullOrEmpty(_password))
				{
					_password = string.Empty;
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{PasswordKey}" : PasswordKey, CallerName, SubscriberId.ToString()), out string password))
					{
						_password = password;
					}
				}
				return _password;
			}
		}

		private int Timeout
		{
			get
			{
				// The nullable field caches the default too, so unlike the string settings a
				// missing parameter is queried only once.
				if (!_timeout.HasValue)
				{
					_timeout = DefaultTimeout;
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{TimeoutKey}" : TimeoutKey, CallerName, SubscriberId.ToString()), out int timeout))
					{
						_timeout = timeout;
					}
				}
				return _timeout.Value;
			}
		}

		private bool SslCheck
		{
			get
			{
				if (!_sslCheck.HasValue)
				{
					_sslCheck = DefaultSslCheck;
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{SslCheckKey}" : SslCheckKey, CallerName, SubscriberId.ToString()), out bool sslCheck))
					{
						_sslCheck = sslCheck;
					}
				}
				return _sslCheck.Value;
			}
		}

		private bool UseCertificate
		{
			get
			{
				if (!_useCertificate.HasValue)
				{
					_useCertificate = DefaultUseCertificate;
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{UseCertificateKey}" : UseCertificateKey, CallerName, SubscriberId.ToString()), out bool useCertificate))
					{
						_useCertificate = useCertificate;
					}
				}
				return _useCertificate.Value;
			}
		}

		private string CertificateSubject
		{
			get
			{
				if (string.IsNullOrEmpty(_certificateSubject))
				{
					_certificateSubject = string.Empty;
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{CertificateSubjectKey}" : CertificateSubjectKey, CallerName, SubscriberId.ToString()), out string certificateSubject))
					{
						_certificateSubject = certificateSubject;
					}
				}
				return _certificateSubject;
			}
		}

		private string CertificateStoreName
		{
			get
			{
				if (string.IsNullOrEmpty(_certificateStoreName))
				{
					// The name is parsed case-insensitively into a StoreName in
					// getCertificateCollection.
					_certificateStoreName = DefaultStoreName;
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{CertificateStoreNameKey}" : CertificateStoreNameKey, CallerName, SubscriberId.ToString()), out string certificateStoreName))
					{
						_certificateStoreName = certificateStoreName;
					}
				}
				return _certificateStoreName;
			}
		}

		private string AuthenticationType
		{
			get
			{
				if (string.IsNullOrEmpty(_authenticationType))
				{
					_authenticationType = string.Empty;
					if (SystemParametersManager.Get(new SystemParameterKey(IsHeartbeatTransmitter ? $"{HeartbeatPrefixKey}{AuthenticationTypeKey}" : AuthenticationTypeKey, CallerName, SubscriberId.ToString()), out string authenticationType))
					{
						_authenticationType = authenticationType;
					}
				}
				return _authenticationType;
			}
		}
		/// <summary>
		/// Both values form part of every lookup key, but cached settings are not cleared when they
		/// change, so a later change keeps the earlier settings.
		/// </summary>
		public int SubscriberId { get; set; }
		public bool IsHeartbeatTransmitter { get; set; }

		public bool Transmit(string serializedMessage, ConcurrentDictionary<string, object> state)
		{
			_logger.DebugMethodEntrance(nameof(Transmit));
			var result = false;
			HttpWebResponse response = null;
			// This id ties together all log entries from one call.
			var cid = Guid.NewGuid();
			try
			{
				// Transmit - check if received Url not null.
				if (!string.IsNullOrEmpty(Url))
				{
					_logger.Info(nameof(Transmit), 
								string.Format("sending {0} request to url {1} , user name {2}, SubscriberId {3}", serializedMessage, Url, UserName, SubscriberId),
								correlationId: cid);

					var client = (HttpWebRequest)WebRequest.Create(Url);

					client.ContentType = ContentType;
					client.Method = Method;
					client.Timeout = Timeout;

					// Credentials are attached only when both values are non-blank.
					// AuthenticationType "basic", in any letter case, sends an Authorization
					// header up front; any other value hands a NetworkCredential to the request
					// for challenge-based authentication.
					if (!string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password))
					{
						if (!string.IsNullOrWhiteSpace(AuthenticationType) && AuthenticationType.ToLower() == "basic")
						{
							SetBasicAuthHeader(client, UserName, Password);
						}
						else
						{
							client.Credentials = new NetworkCredential(UserName, Password);
						}
					}

					// ServicePointManager settings are process-wide, so this callback applies to
					// every HTTPS request in the process. With SslCheck false any server
					// certificate is accepted; with true only certificates without policy errors
					// are.
					ServicePointManager.ServerCertificateValidationCallback = (se, cert, chain, sslerror) => { return !SslCheck || sslerror == SslPolicyErrors.None; };

                    if (SslCheck)
                    {
                        // Also process-wide, affecting every later connection in the process.
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    }

					if (UseCertificate)
					{
						// Only a cached collection of exactly one certificate is checked. It is
						// refetched when it expires within 24 hours.
						if (_x509CertificateCollection != null && _x509CertificateCollection.Count == 1)
						{
							// if certificate will expire withint less than 24 hours
							if (_x509CertificateCollection[0].NotAfter < DateTime.Now.AddDays(1))
							{
								_x509CertificateCollection = getCertificateCollection();
							}
						}

						// Covers the first call and a previous fetch that found nothing.
						if (_x509CertificateCollection == null || _x509CertificateCollection.Count == 0)
						{
							_x509CertificateCollection = getCertificateCollection();
						}

						if (_x509CertificateCollection.Count == 0)
						{
							throw new TransmitterException($"UseCertificate = {UseCertificate}, FindBySubjectName={CertificateSubject}, storeName = {CertificateStoreName} Certificate not found ");
						}

						client.ClientCertificates = _x509CertificateCollection;
					}

					// Disposing the writer closes the request stream, which has to happen before
					// GetResponse. StreamWriter writes UTF-8 by default.
					using (var sw = new StreamWriter(client.GetRequestStream()))
					{
						sw.Write(serializedMessage);
						sw.Flush();
					}

					response = (HttpWebResponse)client.GetResponse();

					switch(response.StatusCode)
                    {
						case HttpStatusCode.OK:
							_logger.Info(nameof(Transmit), $"Success sending to client (200 - OK) , response code {response.StatusCode}, SubscriberId {SubscriberId}",
								correlationId: cid, context: serializedMessage);
                            result = true;
							break;
						case HttpStatusCode.Accepted:
							_logger.Info(nameof(Transmit), $"Success sending to client (202 - Accepted) , response code {response.StatusCode}, SubscriberId {SubscriberId}",
								correlationId: cid, context: serializedMessage);
							result = true;
							break;
						// GetResponse throws WebException for error status codes, so this branch
						// sees other non-error codes such as 201 or 204.
						default:
							_logger.ErrorWithoutException(nameof(Transmit), $"Failed sending to client , response code {response.StatusCode}, SubscriberId {SubscriberId}", serializedMessage, cid);

							result = false;
							break;
					}

					response.Close();
				}
				else
				{
					result = false;
					// Caught by the TransmitterException handler below, which logs it and rethrows
					// it unchanged.
					throw new TransmitterException($"DefaultJsonTransmitter - Transmit - url is null or empty, SubscriberId {SubscriberId}");
				}
			}
			catch (TransmitterException tex)
			{
				_logger.Error(tex, nameof(Transmit), cid, context: serializedMessage);
				result = false;
				throw;
			}
			catch (WebException ex)
			{
				// Web errors, including HTTP error statuses, are logged with response details and
				// rethrown wrapped, so callers only ever receive TransmitterException.
				var additionalData = ExceptionAdditionalDataHelper.GetWebExceptionAdditionalData(ex);
				_logger.Error(ex, nameof(Transmit), cid, serializedMessage, UserName, Url, additionalData);
				result = false;
				throw new TransmitterException($"DefaultJsonTransmitter - Transmit - {ex.Message}, SubscriberId {SubscriberId}", ex);
			}
			catch (Exception ex)
			{
				_logger.Error(ex, nameof(Transmit), cid, null, serializedMessage, UserName, Url);
				result = false;
				throw new TransmitterException($"DefaultJsonTransmitter - Transmit - Unknown Error, SubscriberId {SubscriberId}", ex);
			}
			finally
			{
				// Closes the response on paths where an exception skipped the Close inside the
				// try.
				if (response != null)
				{
					response.Close();
				}

				_logger.DebugMethodExit(nameof(Transmit));
			}
			return result;
		}

		private X509Certificate2Collection getCertificateCollection()
		{

			var storeNameEnum = StoreName.My;
			// The configured name is parsed ignoring case, for example "root" to StoreName.Root.
			Enum.TryParse(CertificateStoreName, true, out storeNameEnum);

			var store = new X509Store(storeNameEnum, StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadOnly);

			// Searches the LocalMachine store by subject name; passing true returns only
			// certificates that validate.
			var certificates = store.Certificates.Find(
								X509FindType.FindBySubjectName,
								CertificateSubject,
								true);

			return certificates;
		}
		public void SetBasicAuthHeader(WebRequest request, String userName, String password)
		{
			string authInfo = $"{userName}:{password}";
			// Example: "user:pass" as ISO-8859-1 bytes in Base64 is "dXNlcjpwYXNz", sent as "Basic
			// dXNlcjpwYXNz".
			authInfo = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(authInfo));
			request.Headers.Add("Authorization", "Basic " + authInfo);
		}
	}
}
