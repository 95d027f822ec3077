/*
 * Sends a serialized alarm message to an affiliated party through an injected handler. Transmit
 * rejects blank input, delegates to SendMessage, and logs failures before rethrowing them as
 * TransmitterException. SendMessage chooses how to read the account number from the message, then
 * passes it, the raw message and a configuration name to the handler. The configuration name is
 * read lazily from system parameters using SubscriberId and IsHeartbeatTransmitter, so both should
 * be set before the first transmit; after that the name is cached.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using LORRITOR.EventUploader.Common;
using LORRITOR.EventUploader.Common.Interfaces;
using LORRITOR.EventUploader.Transmitters.Affiliated.Common.Entities;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated;
using WeR.Infrastructure.SystemParameters;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using Newtonsoft.Json.Linq;

namespace LORRITOR.EventUploader.Transmitters.Affiliated
{
    public class AffiliatedTransmitter : ITransmitter<string>
    {
        #region Constants

        private const string CallerName = "EUP_AffiliatedTransmitter";
        private const string AffiliatedConfigurationKey = "AffiliatedConfiguration";
        private const string HeartbeatPrefixKey = "HB_";
        private const string DefaultAffiliatedConnectionSettings = "AffiliatedDefault";

        #endregion

        #region Members

        private static readonly Logger Logger = new Logger(typeof(AffiliatedTransmitter), WeRLogicalUnit.AffiliatedTransmitter);
        private ISystemParametersManager _systemParametersManager;
        private readonly IAffiliatedHandler _affiliatedHandler;
        private string _affiliatedConfiguration;

        #endregion

        #region Properties

        private ISystemParametersManager SystemParametersManager
        {
            // Resolved from the IoC container on first access and kept for later calls.
            get { return _systemParametersManager ?? (_systemParametersManager = WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<ISystemParametersManager>()); }
        }

        private string AffiliatedConfiguration
        {
            get
            {
                // Once a non-empty name is cached, the lookup is skipped. If the stored parameter
                // is itself empty, the lookup runs again on the next read.
                if (String.IsNullOrEmpty(_affiliatedConfiguration))
                {
                    // The default is assigned first so it remains when the parameter is not found.
                    _affiliatedConfiguration = DefaultAffiliatedConnectionSettings;

                    string sAffiliatedConfiguration;
                    // A heartbeat transmitter reads "HB_AffiliatedConfiguration", any other reads
                    // "AffiliatedConfiguration", both scoped by the subscriber id as text.
                    if (SystemParametersManager.Get<string>(new SystemParameterKey((IsHeartbeatTransmitter ? HeartbeatPrefixKey : String.Empty) + AffiliatedConfigurationKey, CallerName, SubscriberId.ToString()), out sAffiliatedConfiguration))
                    {
                        _affiliatedConfiguration = sAffiliatedConfiguration;
                    }
                }

                return _affiliatedConfiguration;
            }

        }

        #endregion


        public AffiliatedTransmitter(IAffiliatedHandler affiliatedHandler)
        {
            _affiliatedHandler = affiliatedHandler;
        }

        #region ITransmitter implementation

        public int SubscriberId { get; set; }

        public bool IsHeartbeatTransmitter { get; set; }

        public bool Transmit(string serializedMessage, ConcurrentDictionary<string, object> state)
        {
            Logger.Info("Transmit", string.Format("Transmit serializedMessage = {0}", serializedMessage));

            try
            {
                // Whitespace-only messages are rejected. The throw below is caught by the first
                // catch, logged and rethrown unchanged.
                if (!String.IsNullOrWhiteSpace(serializedMessage))
                {
                    var result = SendMessage(serializedMessage);

                    Logger.Info("Transmit response ", result, MethodPhase.End, null, "Transmit");
                    return result;
                }

                throw new TransmitterException("AffiliatedTransmitter - Transmit - serializedMessage is null or empty");
            }
            catch (TransmitterException ex)
            {
                Logger.Error(ex, "Transmit");
                throw;
            }
            catch (WebException ex)
            {
                // Network failures are wrapped with their message; other exceptions below get a
                // generic message. Both keep the original as the inner exception.
                Logger.Error(ex, "Transmit", serializedMessage);
                throw new TransmitterException(string.Format("AffiliatedTransmitter - Transmit - {0}", ex.Message), ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Transmit", serializedMessage);
                throw new TransmitterException("AffiliatedTransmitter - Transmit - Unknown Error", ex);
            }
            finally
            {
                // Runs on success and on every failure path.
                Logger.DebugMethodExit("Transmit", serializedMessage);
            }
        }
        #endregion

        private bool SendMessage(string serializedMessage)
        {
            // Any message containing "HRT" anywhere is treated as a static broadcast and parsed as
            // JSON for CsNo. Otherwise it is deserialized as an event message for Account. A parse
            // failure reaches Transmit's general catch.
            var isStBroadcast = serializedMessage.Contains("HRT");
            var csNumber = isStBroadcast ? 
                JObject.Parse(serializedMessage).ToObject<AffiliatedStaticAlarm>().CsNo :
                AffiliatedEventMessage.Deserialize(serializedMessage).Account;

            // The handler's boolean is returned unchanged as Transmit's result.
            var result = _affiliatedHandler.SendAffiliatedAlarmApi(AffiliatedConfiguration, csNumber, serializedMessage, isStBroadcast);

            return result;
        }
    }
}
