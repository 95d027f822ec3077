using LORRITOR.EventUploader.Common.Interfaces;
using Newtonsoft.Json.Linq;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;
using System.Collections.Concurrent;
using WeR.Infrastructure.SystemParameters;

namespace LORRITOR.EventUploader.Filters.AgeFilter
{
    /// <summary>
    /// Holds back events older than the subscriber's system parameter MaxAgeMinutes of EUP_AgeFilter: the time since the
    /// server received the event (its ServerUtcTime). Without a maximum, or an event without that time, it is sent.
    /// </summary>
    public class AgeFilter : IFilter
    {
        private const string CallerName = "EUP_AgeFilter";
        private const string MaxAgeMinutesKey = "MaxAgeMinutes";
        private readonly ISystemParametersManager _systemParametersManager;
        private int? _maxAgeMinutes;
        private int _subscriberId;

        public AgeFilter(ISystemParametersManager systemParametersManager)
        {
            _systemParametersManager = systemParametersManager;
        }

        public int SubscriberId
        {
            get => _subscriberId;
            set
            {
                _subscriberId = value;
                _systemParametersManager.Get(new SystemParameterKey(MaxAgeMinutesKey, CallerName, value.ToString()), out _maxAgeMinutes);
            }
        }

        public bool AllowSend(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state)
        {
            var received = (DateTime?)JObject.Parse(message.Data)["ServerUtcTime"];
            return _maxAgeMinutes == null || received == null || DateTime.UtcNow - received.Value <= TimeSpan.FromMinutes(_maxAgeMinutes.Value);
        }
    }
}
